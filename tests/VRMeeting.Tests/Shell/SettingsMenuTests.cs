/*
 * Opens the settings menu through PDSSettingsMenuHelper and presses its children as a user would,
 * then checks what changes: the language page retitling the menu and storing the speech and
 * keyboard choices, the controllers' shared material raised in the render queue only while the
 * menu is open, the safe zone new-feature dialog opening the privacy page scrolled to its section,
 * and the version warning button opening the update board over the settings. Each test runs inside
 * its own AppRun scope. Tests that change static state (the Photon server reset, the server
 * version, real time) set it back at their end.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SyncUiObj;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class SettingsMenuTests
    {
        /// <summary>
        /// Transform.Find returns null for a missing child, so a wrong name fails here with a
        /// NullReferenceException rather than an assertion message.
        /// </summary>
        private static string Text(Component holder, string name)
        {
            return holder.transform.Find(name).GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void ALanguagePickedInTheLanguageDropDownRetitlesTheSettings()
        {
            using (new AppRun(new string[0]))
            {
                // Fixing en-US first makes "English", the titles and the other strings compared
                // below independent of whatever language was active before.
                LanguageManager.Instance.ChangeLanguage("en-US");
                VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
                // The menu opens straight on the Language page, so both its global controller and
                // the page controller exist and can be found by type.
                PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.Language, LaunchSettingsMenuMethod.Manually);
                PDSGlobalSettingsMenuController settings = Object.FindObjectOfType<PDSGlobalSettingsMenuController>();
                PDSLanguageSettingsMenuController language = Object.FindObjectOfType<PDSLanguageSettingsMenuController>();
                PDSUGUIDropDownHelper dropDown = language.languageDropDown;
                // options[value] is the label of the option currently selected.
                Assert.Equal("English", dropDown.dropDown.options[dropDown.dropDown.value].text);

                // Her press on the dropdown's button opens its list, drawn over the page, an item for each language.
                Login.SignInTests.Press(dropDown, "Button");
                Assert.True(dropDown.IsExpanded());
                Transform list = dropDown.dropDown.transform.Find("Dropdown List");
                // A sortingOrder of 5 on the list's own Canvas is what draws it over the page.
                Assert.Equal(5, list.GetComponent<Canvas>().sortingOrder);
                // Her press on an item picks it (the dropdown's value change calls the page and the helper) and closes the list.
                int zhTw = dropDown.dropDown.options.FindIndex(o => o.text == "繁體中文");
                Login.SignInTests.Press(list.Find("Viewport"), "Item " + zhTw + ": 繁體中文");

                // Beyond the retitle, the pick must also release the dropdown's effect button and
                // close the list.
                Assert.Equal("設定", Text(settings, "titleGlobalSettingsText"));
                Assert.False(dropDown.effectButton.IsForcePressed);
                Assert.False(dropDown.IsExpanded());
                // Setting value directly, with no press, still raises the dropdown's value change,
                // so the title follows here too: the retitle hangs off the value change, not off
                // the item press.
                dropDown.dropDown.value = dropDown.dropDown.options.FindIndex(o => o.text == "简体中文");
                Assert.Equal("设置", Text(settings, "titleGlobalSettingsText"));
                // Her pick in the speech language dropdown (the language her sticky notes and voice typing are recognized in) is kept in her settings.
                PDSUGUIDropDownHelper speech = language.stickyNoteLanguageDropDown;
                speech.dropDown.value = speech.dropDown.options.FindIndex(o => o.text == "Deutsch");
                // The "Deutsch" option is stored as the locale code "de_DE".
                Assert.Equal("de_DE", PDSSettingsUtils.GetStickyLanguage());
                // Her press on the keyboard's Zhuyin check box, shown as the setting is, switches the setting and the box.
                bool zhuyin = (PDSSettingsUtils.GetKeyboardLanguage() & (int)KeyboardLanguageType.ChineseZhuyin) != 0;
                Assert.True(language.transform.Find(zhuyin ? "ZhuyinCheckboxChecked" : "ZhuyinCheckboxUnchecked").gameObject.activeSelf);
                Login.SignInTests.Press(language, zhuyin ? "ZhuyinCheckboxChecked" : "ZhuyinCheckboxUnchecked");
                Assert.Equal(!zhuyin, (PDSSettingsUtils.GetKeyboardLanguage() & (int)KeyboardLanguageType.ChineseZhuyin) != 0);
                Assert.True(language.transform.Find(zhuyin ? "ZhuyinCheckboxUnchecked" : "ZhuyinCheckboxChecked").gameObject.activeSelf);
                // Moving to another page leaves the language list closed.
                Login.SignInTests.Press(settings, "helpSettingsButton");
                Assert.False(dropDown.IsExpanded());
            }
        }

        [Fact]
        public void AMaterialBothControllersShareIsDrawnOnTopWhileTheSettingsAreOpenAndBackAfterTheyClose()
        {
            using (new AppRun(new string[0]))
            {
                // Both controller models are drawn with one material.
                Material shared = new Material(Shader.Find("Standard"));
                // Both renderers hold the same Material instance, so a change made through either
                // one is read back through shared.
                VRSystem.instance.LeftControllerManager.ControllerObj.AddComponent<MeshRenderer>().sharedMaterial = shared;
                VRSystem.instance.RightControllerManager.ControllerObj.AddComponent<MeshRenderer>().sharedMaterial = shared;
                // The queue before the menu opens, compared against once it has closed.
                int original = shared.renderQueue;
                VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);

                PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.General, LaunchSettingsMenuMethod.Manually);
                PDSGlobalSettingsMenuController settings = Object.FindObjectOfType<PDSGlobalSettingsMenuController>();
                // 3100 lies above Unity's Transparent queue (3000), so the controllers are drawn
                // after transparent geometry such as the menu.
                Assert.Equal(3100, shared.renderQueue);
                Login.SignInTests.Press(settings, "closeButton");
                // The menu does not deactivate in the same step as the press, so the test waits up
                // to 100 steps before checking the queue is restored.
                Assert.True(UnityHost.RunUntil(() => !settings.gameObject.activeSelf, 100));
                Assert.Equal(original, shared.renderQueue);
            }
        }

        [Fact]
        public void TheSafeZoneNewFeatureDialogsTryItNowOpensThePrivacyPageAtItsSafeZoneSection()
        {
            // The Photon server state is reset before the run and again after it.
            Photon.Realtime.PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                LanguageManager.Instance.ChangeLanguage("en-US");
                Viewer.SafeZoneTests.EnterTheRoom(app);
                // Ann went through the survival guide in an earlier meeting; the safe zone is new to her.
                VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed = true;
                // The title compared is the English one set above.
                Assert.True(UnityHost.RunUntil(() => app.OpenDialog != null && Text(app.OpenDialog, "titleText") == "New feature", 300));

                Login.SignInTests.Press(app.OpenDialog, "confirmButton");

                PDSPrivacySettingsMenuController privacy = Object.FindObjectOfType<PDSPrivacySettingsMenuController>();
                Assert.True(privacy.gameObject.activeInHierarchy);
                // The privacy page is opened directly, without creating the general page.
                Assert.Null(Object.FindObjectOfType<PDSGeneralSettingsMenuController>());
                // The page is scrolled so that the section's top (1200 down the content) is at the top of the view.
                Assert.Equal(1200f, privacy.GetComponentInChildren<UnityEngine.UI.ScrollRect>().content.anchoredPosition.y, 1);
                // Confirming also records the safe zone progress in the current saved data.
                Assert.True(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone);
            }
            Photon.Realtime.PhotonServerStandIn.Reset();
        }

        [Fact]
        public void WithTheServiceNewerThanTheAppTheSettingsVersionWarningOpensTheUpdateBoardOverTheSettings()
        {
            // The service reports a version newer than the app's; the finally block sets it back
            // to "1.0.0".
            MeetingWebService.MeetingWebServer.ServerVersion = "1.1.0";
            try
            {
                using (var app = new AppRun(new string[0]))
                {
                    // The boot's version check answers in wall-clock time.
                    UnityHost.RealTime = true;
                    app.SettleInSignIn();
                    UnityHost.Run(100);
                    UnityHost.RealTime = false;
                    VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
                    PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.General, LaunchSettingsMenuMethod.Manually);
                    PDSGlobalSettingsMenuController settings = Object.FindObjectOfType<PDSGlobalSettingsMenuController>();
                    Assert.True(settings.transform.Find("versionWarningButton").gameObject.activeSelf);

                    // OnPressDown is called directly with the right hand and a null second
                    // argument.
                    settings.transform.Find("versionWarningButton").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                    NewLobby.NewLobbyVersionCheckDialogController board = Object.FindObjectOfType<NewLobby.NewLobbyVersionCheckDialogController>();
                    // A sortingOrder of 1 on the board's canvas is what puts it over the settings.
                    Assert.Equal(1, board.GetComponentInChildren<Canvas>().sortingOrder);
                    // The board has no "don't show again" line here: no box of it shown either.
                    Assert.Null(board.GetComponentInChildren<UnityEngine.UI.Toggle>());
                    // No line tagged "[OpenVersionValidationMenu]" may appear in the run's log.
                    Assert.DoesNotContain(app.Log, l => l.Contains("[OpenVersionValidationMenu]"));
                }
            }
            finally
            {
                UnityHost.RealTime = false;
                MeetingWebService.MeetingWebServer.ServerVersion = "1.0.0";
            }
        }
    }
}
