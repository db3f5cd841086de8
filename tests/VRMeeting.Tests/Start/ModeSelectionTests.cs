/*
 * Checks two start-flow paths. With a headset name given to AppRun, the mode state takes VR mode.
 * A first-time user who picks a language from the menu moves on into the new lobby. Each test
 * drives the app to a state with GoTo and then pumps frames through UnityHost until its condition
 * holds.
 */
using CommonComponent;
using SmartLocalization;
using UnityEngine;
using VRMeeting.NewLobby;
using VRMeeting;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class ModeSelectionTests
    {
        [Fact]
        public void WithTheHeadsetOnTheVRModeIsTaken()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                app.GoTo(VRMeetingStateEnum.SelectVRNonVRModeState, VRMeetingStateEnum.SelectAvatarSetupWayState);
                // "Vive" given to AppRun must leave VR mode on, keep viewer mode off and record
                // the Vive as the user's headset.
                Assert.False(VRSystem.instance.IsNonVRMode);
                Assert.False(VRMeetingControllerLaserPointerManager.instance.IsViewerMode);
                Assert.Equal(VRHeadSetDevice.Vive, VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice);
            }
        }

        [Fact]
        public void FirstTimeUserPicksTheLanguageFromTheMenu_ThenTheNewLobbyGoesOn()
        {
            using (var app = new AppRun(new string[0]))
            {
                app.SettleInSignIn();
                app.GoTo(VRMeetingStateEnum.LanguageSelectionState, VRMeetingStateEnum.LanguageSelectionState);
                NewLobbyLanguageSelectionMenuController menu = null;
                // The menu is assigned inside the predicate, so it holds the found controller once
                // RunUntil returns true.
                Assert.True(UnityHost.RunUntil(() => (menu = Object.FindObjectOfType<NewLobbyLanguageSelectionMenuController>()) != null, 10));

                VRMeeting.Tests.Login.SignInTests.Press(menu, "zh-TW");
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.NewLobbyCheckCalibrationDataState), 2000));
                Assert.Equal("zh-TW", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                // The AND keeps only the TW bit, so other saved keyboard-language bits do not
                // affect the check.
                Assert.Equal((int)LanneVo.KeyboardLanguage.TW, VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.preferedKeyboardLanguage & (int)LanneVo.KeyboardLanguage.TW);
                // The menu must be gone once the lobby step is reached.
                Assert.Null(Object.FindObjectOfType<NewLobbyLanguageSelectionMenuController>());
            }
        }
    }
}
