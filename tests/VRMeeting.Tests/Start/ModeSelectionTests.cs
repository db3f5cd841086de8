using CommonComponent;
using VRMeeting;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class ModeSelectionTests
    {
        [Fact]
        public void WithoutAHeadsetTheViewerModeIsTaken_WithTheHeadsetOnTheVRMode()
        {
            using (var app = new AppRun(new string[0]))
            {
                app.GoTo(VRMeetingStateEnum.SelectVRNonVRModeState, VRMeetingStateEnum.SelectAvatarSetupWayState);
                Assert.True(VRSystem.instance.IsNonVRMode);
                Assert.True(VRMeetingControllerLaserPointerManager.instance.IsViewerMode);
                Assert.Equal(0f, VRMeetingAudioMixerManager.instance.GetVolume("Sound2D-2"));
            }
            using (var app = new AppRun(new string[0], "Vive"))
            {
                app.GoTo(VRMeetingStateEnum.SelectVRNonVRModeState, VRMeetingStateEnum.SelectAvatarSetupWayState);
                Assert.False(VRSystem.instance.IsNonVRMode);
                Assert.False(VRMeetingControllerLaserPointerManager.instance.IsViewerMode);
                Assert.Equal(VRHeadSetDevice.Vive, VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice);
            }
        }
    }
}
