/*
 * Runs the avatar setup-way state twice, once with a "Vive" headset and once with no headset
 * argument, and checks which state each run asks for next. A shared helper loads the common
 * prefab, records every requested state change from the event bus, then requests the setup-way
 * state.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Menu;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarSetupTests
    {
        private static List<int> EnterSetupWayState(AppRun app)
        {
            VRMeetingPrefabManager.instance.LoadCommonPrefab();
            Assert.True(UnityHost.RunUntil(() => VRMeetingPrefabManager.instance.IsCommonPrefabLoaded, 100));
            var asked = new List<int>();
            // Subscribes before the request below is triggered, so the list holds the setup-way
            // request itself plus every later one.
            EventBus.StartListeningEvent<StateToChangeEvent>(e => asked.Add(e.stateToTransit));
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.SelectAvatarSetupWayState));
            return asked;
        }

        [Fact]
        public void SetupWay_CustomAvatarInTheHeadsetAsksForTheCode_APcScreenTakesThePresetStraightAway()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                List<int> asked = EnterSetupWayState(app);
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.SelectAvatarSetupWayState, 2000), "stuck in " + app.State);
                // Set to 2 first, so the -1 checked below can only come from the custom-avatar
                // button clearing the preset.
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = 2;
                VRMeeting.Tests.Login.SignInTests.Press(Object.FindObjectOfType<AvatarSetupWayMenuController>(), "customAvatarBtn");
                Assert.Equal(-1, VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex);
                Assert.Contains((int)VRMeetingStateEnum.EnterAvatarCodeState, asked);
            }
            using (var app = new AppRun(new string[0]))
            {
                List<int> asked = EnterSetupWayState(app);
                // With no headset the state goes on to the calibration data check without any
                // button press, and no setup-way menu is ever built.
                Assert.True(UnityHost.RunUntil(() => asked.Contains((int)VRMeetingStateEnum.CheckCalibrationDataState), 2000));
                Assert.Null(Object.FindObjectOfType<AvatarSetupWayMenuController>());
            }
        }
    }
}
