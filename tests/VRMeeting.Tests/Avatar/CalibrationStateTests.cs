#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the calibration state needs the avatar manager (see there).
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Menu;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    /// <summary>The (older) calibration state the calibration data check goes to in a headset with no saved heights.</summary>
    public class CalibrationStateTests
    {
        [Fact]
        public void WithoutSavedHeightsTheCheckCalibratesStandingAndANewUserGoesOnToPickAHead()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.CheckAndWaitViveportState, 2000), "boot stuck");
                var asked = new List<int>();
                EventBus.StartListeningEvent<StateToChangeEvent>(e => asked.Add(e.stateToTransit));
                var saved = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData;
                saved.standingHeight = -1f;
                LanneVo.LanneVoManager.instance.IsEnableSittingPose = false;

                app.GoTo(VRMeetingStateEnum.CheckCalibrationDataState, VRMeetingStateEnum.CalibrationState);
                Object.FindObjectOfType<CalibrationMenuController>().OnConfirmBtnClick();

                // Standing only (no sitting pose): the measured height is kept and the menu goes.
                Assert.InRange(saved.standingHeight, 1.5f, 2.5f);
                UnityHost.Run(1);
                Assert.Null(Object.FindObjectOfType<CalibrationMenuController>());
                Assert.Contains((int)VRMeetingStateEnum.AvatarHeadSelectionState, asked);
            }
        }
    }
}
#endif
