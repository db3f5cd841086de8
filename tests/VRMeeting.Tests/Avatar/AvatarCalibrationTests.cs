#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the calibration states need the avatar manager (see there).
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Menu;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    /// <summary>The avatar setup's height, calibration and pose states as the state machine runs them, in a headset.</summary>
    public class AvatarCalibrationTests
    {
        [Fact]
        public void TheUserEntersTheHeightCalibratesStandingAndSittingThenPicksTheSittingPose()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                var asked = new List<int>();
                EventBus.StartListeningEvent<StateToChangeEvent>(e => asked.Add(e.stateToTransit));
                var saved = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData;

                app.GoTo(VRMeetingStateEnum.HeightInformationState, VRMeetingStateEnum.HeightInformationState);
                var height = Object.FindObjectOfType<HeightInformationMenuController>();
                Login.SignInTests.Type(() => Login.SignInTests.Press(height, "heightTextbox"), "175");
                Login.SignInTests.Press(height, "confirmBtn");
                Assert.Equal(1.75f, saved.standingHeight, 3);

                // The new lobby's calibration follows: standing, then sitting.
                LanneVo.LanneVoManager.instance.IsEnableSittingPose = true;
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyCalibrationState, 100), "stuck in " + app.State);
                var calibration = Object.FindObjectOfType<CalibrationMenuController>();
                Login.SignInTests.Press(calibration, "confirmBtn");
                Assert.InRange(saved.standingHeight, 1.5f, 2.5f);
                VRSystem.instance.HmdManager.CameraHeadObj.transform.localPosition = new Vector3(0, 1.2f, 0); // the user sits down
                Login.SignInTests.Press(calibration, "confirmBtn");
                Assert.Equal(1.2f, saved.sittingHeight, 3);
                Assert.Contains((int)VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState, asked);

                app.GoTo(VRMeetingStateEnum.PoseSelectionState, VRMeetingStateEnum.PoseSelectionState);
                VRSystem.instance.HmdManager.CameraHeadObj.transform.localPosition = new Vector3(0, 1.8f, 0); // she stands up: the view stays seated
                Login.SignInTests.Press(Object.FindObjectOfType<PoseSelectionMenuController>(), "sittingPoseBtn");
                UnityHost.Run(1);
                Assert.Contains((int)VRMeetingStateEnum.NewLobbyLandingState, asked);
                Assert.Equal(VRMeetingAvatarManager.instance.UnscaledSitPoseHmdHeight, VRSystem.instance.HmdManager.CameraHeadObj.transform.position.y - VRSystem.instance.CameraRigRoot.transform.position.y, 2);
            }
        }

        [Fact]
        public void OnAFloorAboveTheWorldsZeroTheSittingHeightIsMeasuredFromTheFloorAsTheStandingHeightIs()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                var saved = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData;
                LanneVo.LanneVoManager.instance.IsEnableSittingPose = true;
                app.GoTo(VRMeetingStateEnum.NewLobbyCalibrationState, VRMeetingStateEnum.NewLobbyCalibrationState);
                VRSystem.instance.CameraRigRoot.transform.position = new Vector3(0, 0.3f, 0); // the rig stands on the floor, 0.3 m up
                var calibration = Object.FindObjectOfType<CalibrationMenuController>();
                VRSystem.instance.HmdManager.CameraHeadObj.transform.localPosition = new Vector3(0, 1.7f, 0);
                Login.SignInTests.Press(calibration, "confirmBtn");
                Assert.Equal(1.7f, saved.standingHeight, 3);
                VRSystem.instance.HmdManager.CameraHeadObj.transform.localPosition = new Vector3(0, 1.2f, 0); // the user sits down
                Login.SignInTests.Press(calibration, "confirmBtn");
                Assert.Equal(1.2f, saved.sittingHeight, 3);
            }
        }
    }
}
#endif
