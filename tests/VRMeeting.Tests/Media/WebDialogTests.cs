/*
 * Checks that the help settings page's FAQ and other buttons send the right url to the web view
 * dialog, and that a failed load is retried only after a delay. xUnit creates a fresh instance of
 * this class for each test. Each instance therefore starts its own app run in a field and disposes
 * it afterwards, so users, menus and the dialog never carry over between tests. OpenFaq is the
 * shared setup. It adds the local user, opens the help page and presses its FAQ button, then
 * returns whichever dialog controller the scene holds.
 */
using System;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// The web dialog the settings' help page opens for its FAQ (and its other web pages) shows the page's url through
    /// the web view; a page that fails to load (there is no network here) is loaded again a second later.
    /// </summary>
    public class WebDialogTests : IDisposable
    {
        private readonly AppRun app = new AppRun(new string[0]);

        public void Dispose()
        {
            app.Dispose();
        }

        // Ann opens the help page of the settings and presses its FAQ.
        private static VRMeetingWebViewDialogController OpenFaq()
        {
            // A user marked as Myself exists before the settings menu opens, so the menu has
            // someone to show it for.
            VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
            PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.Help, LaunchSettingsMenuMethod.Manually);
            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSHelpSettingsMenuController>(), "faqButton");
            return UnityEngine.Object.FindObjectOfType<VRMeetingWebViewDialogController>();
        }

        [Fact]
        public void TheHelpPagesFaqOpensTheFaqInTheWebDialog()
        {
            VRMeetingWebViewDialogController dialog = OpenFaq();

            // The url is polled rather than read at once, because the web view is given it some
            // steps after the press.
            Assert.True(UnityHost.RunUntil(() => dialog.GetWebView().CurrentSetUrl == "https://help.example/sections/faq", 100));
            Assert.True(dialog.gameObject.activeInHierarchy);
            // Its user guide, third party and service agreement open theirs in the same dialog.
            foreach (var (button, url) in new[] { ("userGuideButton", "https://help.example/articles/user-guide"),
                ("thirdPartyButton", "https://sync.vive.example/third-party-notices"), ("serviceAgreementButton", "https://sync.vive.example/en/terms-of-use") })
            {
                // The help controller is looked up again for each press, so each press reaches the
                // controller the scene holds at that moment.
                Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSHelpSettingsMenuController>(), button);
                Assert.True(UnityHost.RunUntil(() => dialog.GetWebView().CurrentSetUrl == url, 100));
            }
            // Its close button closes it.
            Login.SignInTests.Press(dialog, "closeBtn");
            // This checks activeSelf, not activeInHierarchy, so it tests that the dialog object
            // itself was switched off and not merely hidden by a parent.
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void APageThatFailsToLoadIsLoadedAgainASecondLater()
        {
            int failures = 0, reloads = 0;
            OpenFaq().GetWebView().loadStatusChanged += (sender, e) =>
            {
                // The reload count is updated before the failure count in the same callback. So
                // the first Started, which comes before any failure, is not counted; only a
                // Started after at least one Failed is.
                reloads += e.status == SelteRen.WebView.ProgressChangeType.Started && failures > 0 ? 1 : 0;
                failures += e.status == SelteRen.WebView.ProgressChangeType.Failed ? 1 : 0;
            };

            Assert.True(UnityHost.RunUntil(() => failures >= 1, 3000));
            // After the first failure, 30 more steps must pass with no reload yet, which shows the
            // retry is delayed rather than immediate; the next wait then expects it.
            UnityHost.Run(30);
            Assert.Equal(0, reloads);
            Assert.True(UnityHost.RunUntil(() => reloads >= 1, 300));
        }
    }
}
