#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the calibration state needs the avatar manager (see there).
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    /// <summary>The (older) calibration state the calibration data check goes to in a headset with no saved heights.</summary>
    public class CalibrationStateTests
    {
        [Fact]
        public void AfterSignInANewUserPicksAHeadAndColour_BackCalibratesAgain_ConfirmGoesOnToTheRoomLogin()
        {
            using (var world = new Login.LoginWorld("Vive"))
            {
                try
                {
                    SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
                    Login.SignInTests.SignIn(Login.SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
                    LanneVo.LanneVoManager.instance.IsEnableSittingPose = false;
                    AvatarSelectionMenuController heads = CalibrateStanding();
                    Assert.Equal(VRMeetingStateEnum.AvatarHeadSelectionState, world.App.State);
                    // Standing only (no sitting pose): the measured height is kept and the calibration menu goes.
                    Assert.InRange(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight, 1.5f, 2.5f);
                    Assert.Null(Object.FindObjectOfType<CalibrationMenuController>());

                    Login.SignInTests.Press(heads, "backBtn");
                    heads = CalibrateStanding();
                    Login.SignInTests.Press(heads, "avatarBtn1");
                    // The woman's avatar is shown in place of the man's.
                    Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.SelfAvatar?.NewGenAvatarData?.ModelData.AvatarIndex == 1, 600), "the picked avatar is not shown");
                    Login.SignInTests.Press(heads, "redBtn");
                    Login.SignInTests.Press(heads, "confirmBtn");
                    Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<LoginMenuController>() != null, 600), "stuck in " + world.App.State);
                    Assert.Equal(VRMeetingStateEnum.WaitLoginState, world.App.State);
                    Assert.Equal(1, VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex);
                    Assert.Equal(Color.red, VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.ClothColor);
                    Assert.Null(Object.FindObjectOfType<AvatarSelectionMenuController>());
                }
                finally
                {
                    SocialManager.instance.AccountSignOut();
                }
            }
        }

        // The calibration menu's confirm (standing only), then the head selection menu the calibration goes on to.
        private static AvatarSelectionMenuController CalibrateStanding()
        {
            CalibrationMenuController calibration = null;
            Assert.True(UnityHost.RunUntil(() => (calibration = Object.FindObjectOfType<CalibrationMenuController>()) != null, 1800));
            Login.SignInTests.Press(calibration, "confirmBtn");
            AvatarSelectionMenuController heads = null;
            Assert.True(UnityHost.RunUntil(() => (heads = Object.FindObjectOfType<AvatarSelectionMenuController>()) != null, 600));
            return heads;
        }
    }
}
#endif
