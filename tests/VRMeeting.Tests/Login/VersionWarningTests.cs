/*
 * Checks the update warning when the service reports a newer version than the app: right after
 * sign-in a version board asks first, and on the landing screen a warning icon reopens it. The
 * test changes global settings (the server version and the UI language) and puts them back in a
 * finally block, so other tests see their default values even when an assertion fails. A new
 * account id on each run means no data is saved under it yet, so the first sign-in goes through
 * the full flow. The login helpers come from SignInTests.
 */
using System;
using CommonComponent;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class VersionWarningTests
    {
        /// <summary>With the service newer than the app, the landing shows the version warning icon; pressing it opens the update board.</summary>
        [Fact]
        public void WithTheServiceNewerThanTheAppTheLandingsWarningIconOpensTheUpdateBoard()
        {
            // A version above the app's own is what makes the board and the icon appear.
            MeetingWebService.MeetingWebServer.ServerVersion = "1.1.0";
            // The "N" format gives 32 hex digits with no dashes, so the id can be used in the mail
            // address.
            string id = "vera-" + Guid.NewGuid().ToString("N");
            try
            {
                using (var world = new LoginWorld())
                {
                    SocialManager.instance.AddAccount(id + "@example.com", "secret1", "Vera", id);
                    // Her machine's language is Traditional Chinese.
                    SmartLocalization.LanguageManager.Instance.ChangeLanguage("zh-TW");
                    SignInTests.SignIn(SignInTests.WaitForLoginMenu(), id + "@example.com", "secret1");
                    // Signed in, she is told of the update first, ticks "don't show again" and goes on by its OK.
                    NewLobby.NewLobbyVersionCheckDialogController board = null;
                    Assert.True(UnityHost.RunUntil(() => (board = UnityEngine.Object.FindObjectOfType<NewLobby.NewLobbyVersionCheckDialogController>()) != null, 1800), "stuck in " + world.App.State);
                    // The title is compared to the localized string for the language set above.
                    Assert.Equal("有新版本", board.transform.Find("titleTextElement/titleText").GetComponent<TMPro.TextMeshProUGUI>().text);
                    // Texts not translated yet are the English ones.
                    Assert.Equal("Don't show again", board.transform.Find("dontShowAgainTextElement/dontShowAgainText").GetComponent<TMPro.TextMeshProUGUI>().text);
                    // The toggle is set directly, not pressed, before the confirm button is
                    // pressed.
                    board.GetComponentInChildren<UnityEngine.UI.Toggle>().isOn = true;
                    SignInTests.Press(board, "confirmButtonTextElement");
                    Assert.False(board.gameObject.activeSelf);
                    // The ticked box is saved as a setting: the version check is no longer asked
                    // at sign-in.
                    Assert.False(PDSSettingsUtils.GetAlwaysAskVersionCheck());
                    Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800), "stuck in " + world.App.State);
                    // Jumps straight to the landing state to reach the screen that holds the icon.
                    world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);
                    NewLobby.NewLobbyOtherInfoController info = null;
                    Assert.True(UnityHost.RunUntil(() => (info = UnityEngine.Object.FindObjectOfType<NewLobby.NewLobbyOtherInfoController>()) != null, 600));
                    // The icon is still shown even with "don't show again" ticked; that setting
                    // only covers the question at sign-in.
                    Assert.True(info.transform.Find("versionWarningIcon").gameObject.activeSelf);
                    // Boards are counted before the press, so the check only needs exactly one new
                    // board, whatever boards are already there.
                    int boards = UnityEngine.Object.FindObjectsOfType<NewLobby.NewLobbyVersionCheckDialogController>().Length;

                    SignInTests.Press(info, "versionWarningIcon");
                    Assert.Equal(boards + 1, UnityEngine.Object.FindObjectsOfType<NewLobby.NewLobbyVersionCheckDialogController>().Length);
                    // Signed out inside the using block, before the world is disposed, since this
                    // class has no Dispose of its own to do it.
                    SocialManager.instance.AccountSignOut();
                }
            }
            finally
            {
                SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");
                MeetingWebService.MeetingWebServer.ServerVersion = "1.0.0";
            }
        }
    }
}
