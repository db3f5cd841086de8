/*
 * Drives the sign-in menu the way a user would, through its VR buttons and on-screen keyboard,
 * against the accounts registered on the shared SocialManager. The constructor registers one
 * account and subscribes to login error events, and Dispose undoes both before tearing down the
 * world, so every test starts signed out with no listener left behind. Type, Press,
 * WaitForLoginMenu and SignIn are shared helpers that other test classes call. SignIn leaves
 * behind a component that agrees to the legal terms each frame they are shown, so a flow that
 * reaches them never stops there.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UerLoginEvent;
using VRMeeting.Menu;
using VRMeeting.SavedData;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class SignInTests : IDisposable
    {
        /// <summary>
        /// Built once per test, since xUnit makes a new instance of the class for every test
        /// method.
        /// </summary>
        private readonly LoginWorld world = new LoginWorld();
        /// <summary>
        /// Collects every non-empty error message in the order the menu raises it; the first test
        /// compares the whole list.
        /// </summary>
        private readonly List<string> errors = new List<string>();

        public SignInTests()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann (HTC)", "ann-1");
            EventBus.StartListeningEvent<ViveportLoginErrMsgEvent>(OnError);
        }

        public void Dispose()
        {
            EventBus.StopListeningEvent<ViveportLoginErrMsgEvent>(OnError);
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        /// <summary>
        /// The empty-message filter matters: without it the list would also count each menu setup,
        /// and the count the first test waits for would be off.
        /// </summary>
        private void OnError(ViveportLoginErrMsgEvent e)
        {
            // The menu's Setup clears the message (an empty one); the errors are the others.
            if (e.message.Length > 0)
            {
                errors.Add(e.message);
            }
        }

        /// <summary>Clicks a text box of the login menu, deletes what the keyboard it opens shows, types the text and Enter.</summary>
        internal static void Type(Action clickTextBox, string text)
        {
            clickTextBox();
            // The keyboard is the shared one from the keyboard manager, so it holds whatever the
            // previous field left in it; that is why the helper clears it before typing.
            MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
            Transform keys = keyboard.transform.Find("engKeysPanel");
            // The keyboard keeps the case it was left in: the user types in lower case.
            Press(keys, "LowerCaseKey");
            // Clearing is done with keys, as a user would: the cursor first moves right once per
            // shown character so it ends up past the last one, then that many back keys delete the
            // whole text. With "ab" shown and the cursor at 0, two right presses and two back
            // presses leave "".
            int shown = keyboard.CurrentInputString.Length;
            for (int i = 0; i < shown; i++)
            {
                Press(keys, "RightKey");
            }
            for (int i = 0; i < shown; i++)
            {
                Press(keys, "BackKey");
            }
            foreach (char c in text)
            {
                // Each character maps to a key named "Key_" plus that character, so the text can
                // only contain characters that have such a key.
                Press(keys, "Key_" + c);
            }
            // Checked before Enter, because Enter hands the text to the field and closes the
            // keyboard.
            Assert.Equal(text, keyboard.CurrentInputString);
            Press(keys, "EnterKey");
        }

        /// <summary>Presses a VR button of a menu (its child of that name).</summary>
        internal static void Press(Component menu, string button)
        {
            // Looked up by direct child name only; a missing child makes Find return null and the
            // test fails with a null reference instead of this message.
            Assert.True(menu.transform.Find(button).gameObject.activeInHierarchy, button + " is hidden: no user can press it");
            menu.transform.Find(button).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
        }

        internal static ViveportUserLoginMenuController WaitForLoginMenu()
        {
            ViveportUserLoginMenuController menu = null;
            // The assignment inside the condition keeps the found menu; RunUntil gives up after
            // 2000 frames and the assertion fails.
            Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<ViveportUserLoginMenuController>()) != null, 2000));
            // The user types once the menu is open (it sets itself up in the frames after it is made).
            UnityHost.Run(10);
            return menu;
        }

        internal static void SignIn(ViveportUserLoginMenuController menu, string mail, string password)
        {
            Type(() => Press(menu, "UsernameField"), mail);
            Type(() => Press(menu, "PasswordField"), password);
            Press(menu, "SignInBtn");
            // Signed in, a user who has not agreed to the legal terms yet is asked them: she agrees.
            if (UnityEngine.Object.FindObjectOfType<LegalTermsAgreement>() == null)
            {
                new GameObject("LegalTermsAgreement").AddComponent<LegalTermsAgreement>();
            }
        }

        /// <summary>The user agreeing to the legal terms whenever they are asked.</summary>
        private class LegalTermsAgreement : MonoBehaviour
        {
            private void Update()
            {
                // Searched again every frame, because the legal menu may be created at any point
                // after sign-in.
                ThirdPartyLegalConfirmMenuController legal = UnityEngine.Object.FindObjectOfType<ThirdPartyLegalConfirmMenuController>();
                // activeSelf keeps it from pressing a menu that is already closed and still in the
                // scene.
                if (legal != null && legal.gameObject.activeSelf)
                {
                    Press(legal, "agreeButton");
                }
            }
        }

        [Fact]
        public void WrongPasswordOrUnknownAccountShowsTheErrorThenTheRightOneGoesOn()
        {
            ViveportUserLoginMenuController menu = WaitForLoginMenu();
            Press(menu, "KeepAccountCheckBox");
            // The checked image is a separate child that the box press turns on.
            Assert.True(menu.transform.Find("KeepAccountCheckBoxChecked").gameObject.activeSelf);

            // The password shows as stars on the keyboard; its eye shows it.
            Press(menu, "PasswordField");
            MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
            Press(keyboard.transform.Find("engKeysPanel"), "Key_s");
            TMPro.TMP_Text shown = keyboard.GetComponentInChildren<MultiLanguageKeyboardBaseView>().transform.Find("currentText").GetComponent<TMPro.TMP_Text>();
            // With one character typed, the text the keyboard shows is a single star in place of
            // the letter.
            Assert.Equal("*", shown.text);
            // A mail or password has no spaces: the sign-in keyboard's space key is off.
            Press(keyboard.transform.Find("engKeysPanel"), "SpaceKey");
            Assert.Equal("s", keyboard.CurrentInputString);
            Press(keyboard, "inVisibleBtn");
            Assert.Equal("s", shown.text);
            // The wrong password fails at once with the first error; the unknown account fails
            // later, after its retries, with the second.
            SignIn(menu, "ann@example.com", "wrong");
            // An unknown account is not a wrong password: the sign-in is tried again (three times, 2 s apart), then the menu
            // says it failed as any other failure.
            SignIn(menu, "bob@example.com", "secret1");
            // 1800 frames is long enough for the three retries of the unknown account.
            Assert.True(UnityHost.RunUntil(() => errors.Count == 2, 1800));
            Assert.Equal(new[] { "User login login failed email", "Network exception" }, errors);
            // After both failures the app is still waiting for a sign-in, not moved on.
            Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, world.App.State);
            // Forget password opens the account site and says so; its OK closes the notice.
            Press(menu, "ForgetPasswordBtn");
            Assert.Contains("https://accounts.example/", Application.OpenedURLs);
            VRMeeting.NewLobby.NewLobbyCommonDailogController notice = UnityEngine.Object.FindObjectOfType<VRMeeting.NewLobby.NewLobbyCommonDailogController>();
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UserLogin_Content_ForgetPassword"), notice.transform.Find("content/contentText").GetComponent<TMPro.TextMeshProUGUI>().text);
            Press(notice, "confirmButton");
            UnityHost.Run(1);
            Assert.Null(UnityEngine.Object.FindObjectOfType<VRMeeting.NewLobby.NewLobbyCommonDailogController>());
            // Create account opens the account site's sign-in page and says so; its OK closes the notice.
            Press(menu, "CreateNewAccountBtn");
            Assert.Contains("https://accounts.example/login", Application.OpenedURLs);
            notice = UnityEngine.Object.FindObjectOfType<VRMeeting.NewLobby.NewLobbyCommonDailogController>();
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UserLogin_Content_CreateNewAccount_VR"), notice.transform.Find("content/contentText").GetComponent<TMPro.TextMeshProUGUI>().text);
            Press(notice, "confirmButton");
            UnityHost.Run(1);
            Assert.Null(UnityEngine.Object.FindObjectOfType<VRMeeting.NewLobby.NewLobbyCommonDailogController>());
            // Need help opens the upload-log menu (send log) at the menu's send log place, staying there.
            Press(menu, "NeedHelpBtn");
            UploadLogMenuController upload = UnityEngine.Object.FindObjectOfType<UploadLogMenuController>();
            // Parented to the menu's spawn point, with its camera tracker off so it does not
            // follow the head.
            Assert.Same(menu.transform.Find("SendLogMenuSpawnPostion"), upload.transform.parent);
            Assert.False(upload.GetComponent<CameraRigTracker>().enabled);

            SignIn(menu, "ann@example.com", "secret1");
            // Her personal resources come from the web service (at a wall-clock time): wait for the check they lead to.
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800), "stuck in " + world.App.State);
            // A few more frames so the menu can hide itself after the state change.
            UnityHost.Run(5);

            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal("ann-1", VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);
            // The assertion expects the registered name with its bracketed part cut off and the
            // space before it kept.
            Assert.Equal("Ann ", VRMeetingDataManager.instance.UsersData.Me.Profile.Name);
        }

        [Fact]
        public void SignedInByMailHerDataSavedOnTheServiceIsLoadedNotAskedAgainAndKeptAndTheNextStartKeepsHerSignedIn()
        {
            // Eve agreed to the legal terms and calibrated on an earlier sign-in: the web service keeps it.
            SocialManager.instance.AddAccount("eve@example.com", "secret5", "Eve", "eve-5");
            // The saved data below belongs to the profile id set here; the sign-in that follows
            // relies on finding it again under this account.
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = "eve-5";
            PersonalSavedDataHandler earlier = new GameObject("Earlier").AddComponent<PersonalSavedDataHandler>();
            earlier.TotalData.AgreeLegalInformation = true;
            earlier.CurrentData.personalData.standingHeight = 1.7f;
            // Nullable so the wait can tell "no answer yet" (null) apart from a failed save
            // (false).
            bool? saved = null;
            earlier.SaveDataToServer(ok => saved = ok);
            // The short-circuit `&&` reads `saved.Value` only once the wait has succeeded and the
            // callback has run.
            Assert.True(UnityHost.RunUntil(() => saved != null, 1800) && saved.Value);

            SignIn(WaitForLoginMenu(), "eve@example.com", "secret5");

            // Reaching the calibration check means the saved data was loaded, so the values can be
            // checked right after.
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800), "stuck in " + world.App.State);
            Assert.Equal(1.7f, VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight);
            Assert.True(VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation);
            // Agreed before: the legal terms are not asked again.
            Assert.DoesNotContain("[VRMeetingLegalInfoManager::OpenLegalMenu]", world.App.Log);

            // The app started again while her sign-in is still valid: she is signed in without the menu, her data loaded again.
            using (var again = new LoginWorld())
            {
                Assert.True(UnityHost.RunUntil(() => again.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800), "stuck in " + again.App.State);
                // This exact transition shows the app went from waiting for sign-in straight to
                // loading resources, without the login menu.
                Assert.Contains("CheckAndWaitViveportState -> LoadPersonalResourceState", again.App.StateChanges);
                Assert.Equal("eve-5", VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);
                Assert.Equal(1.7f, VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight);
            }
        }
    }
}
