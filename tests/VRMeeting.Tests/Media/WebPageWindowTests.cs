/*
 * Starts a local HTTP server that answers every path with one fixed HTML page titled "Team
 * Agenda". It opens a web page window on that server's url inside a WindowsRoom and runs every
 * check in order on that one window. The checks cover the title reaching the app log and the url
 * bar, the YouTube, video and limit widgets staying hidden, the engine blanking on pause and
 * reloading on resume, the mobile and desktop view toggle, the play, pause and audio buttons, and
 * the close button destroying the window. Each asynchronous effect is awaited with
 * UnityHost.RunUntil under a frame budget instead of being read at once.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// A web page window opened in the room by the stack UI device (as the file browser's hint opens one) loads its url
    /// from a loopback server in the web view; the page's title is reported and the window's url bar shows the url.
    /// </summary>
    public class WebPageWindowTests
    {
        [Fact]
        public void OpeningAUrlLoadsThePageAndShowsItsUrlAndCloseClosesIt()
        {
            // FreePort gives a port that nothing else holds, and the trailing slash lets the test
            // append "agenda" to form the page url.
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            // The handler ignores the requested path, so "agenda" and any other path get the same
            // page.
            using (var server = LoopbackServer.Start(url, path => Encoding.UTF8.GetBytes("<html><head><title>Team Agenda</title></head></html>")))
            using (var room = new WindowsRoom())
            {
                // OpenPage gets the full page url, and the controller it hands back is what every
                // later check reads from or presses on.
                WebPageNavigationTests.OpenPage(url + "agenda", out PDSContentWindowWebPageMenuController window);

                // The title arrives through the app's log after the engine loads the page, so up
                // to 600 frames are allowed for the round trip through the server.
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("titile Team Agenda")), 600));
                var tabs = window.GetComponent<PDSContentWindowWebPageActiveWebViewHandler>();
                // The url bar must show the exact url opened, path included, not only the server
                // root.
                Assert.True(UnityHost.RunUntil(() => tabs.UrlText == url + "agenda", 120));
                // The page is no YouTube page: no message that YouTube is not served in China, no playlist hint.
                Assert.False(((GameObject)typeof(PDSContentWindowWebPageMenuView).GetField("notSupportYoutubeChinaGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.GetComponent<PDSContentWindowWebPageMenuView>())).activeSelf);
                // These flags are private fields read by reflection: if a field is renamed,
                // GetField returns null and the test fails with a NullReferenceException rather
                // than a compile error.
                Assert.False(((GameObject)typeof(PDSContentWindowWebPageMenuView).GetField("playlistBtnHintGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.GetComponent<PDSContentWindowWebPageMenuView>())).activeSelf);
                // Nor the video buttons (of the window and of its bar), nor the warning that the windows are at their number limit.
                Assert.False(((GameObject)typeof(PDSContentWindowWebPageMenuView).GetField("videoModeBtnsGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.GetComponent<PDSContentWindowWebPageMenuView>())).activeSelf);
                // The status bar has its own videoModeBtnsGo, separate from the menu view's, and
                // is reached through window.StatusBar.StatusBarView.
                Assert.False(((GameObject)typeof(VRMeeting.PDS.UI.PDSStatusBarForWebPageWindowView).GetField("videoModeBtnsGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.StatusBar.StatusBarView)).activeSelf);
                Assert.False(((GameObject)typeof(PDSContentWindowWebPageMenuController).GetField("numberLimitWarningMsgGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).activeSelf);

                // The app paused blanks the page; resumed, the page is back.
                SelteRen.IWebView engine = window.GetComponentInChildren<SelteRen.IWebView>(true);
                UnityHost.Pause(true);
                // Waiting with RunUntil passes whether the engine switches to blankURL inside the
                // pause call or on a later frame.
                Assert.True(UnityHost.RunUntil(() => engine.url == SelteRen.WebView.blankURL, 60));
                UnityHost.Pause(false);
                // Resuming reloads the same page url, so the wait is as long as the first load's.
                Assert.True(UnityHost.RunUntil(() => engine.url == url + "agenda", 600));

                // On a headset (not on Windows) the mobile view button switches the page to the desktop view and the
                // desktop view button back.
                UnityHost.Platform = RuntimePlatform.Android;
                Login.SignInTests.Press(window, "mobileViewBtnGo");
                // The flag is read between the two presses: the mobile view button must leave it
                // false (desktop view) and the desktop view button must set it true.
                bool mobile = SelteRen.WebView.IsMobileView;
                Login.SignInTests.Press(window, "desktopViewBtnGo");
                // The platform is set back before the asserts, so a failing assert does not leave
                // Android in place for later tests.
                UnityHost.Platform = RuntimePlatform.WindowsPlayer;
                Assert.False(mobile);
                Assert.True(SelteRen.WebView.IsMobileView);

                // The play button plays the video and shows the pause button in its place; the pause button the other way.
                Login.SignInTests.Press(window, "playBtnGo");
                // Both buttons are looked up by name as direct children of the window, and
                // checking them together makes a state with both or neither shown fail.
                Assert.True(window.transform.Find("pauseBtnGo").gameObject.activeSelf && !window.transform.Find("playBtnGo").gameObject.activeSelf);
                Login.SignInTests.Press(window, "pauseBtnGo");
                Assert.True(window.transform.Find("playBtnGo").gameObject.activeSelf && !window.transform.Find("pauseBtnGo").gameObject.activeSelf);
                // The audio button mutes the video.
                Login.SignInTests.Press(window, "audioBtn");
                // The mute is awaited as GetAudioVolume returning exactly 0f.
                Assert.True(UnityHost.RunUntil(() => window.GetComponent<PDSContentWindowWebPageMenuView>().GetAudioVolume() == 0f, 120));

                // The close button belongs to the status bar, not to the window itself.
                Login.SignInTests.Press(window.StatusBar, "closeBtn");
                // Unity's overloaded == makes a destroyed component compare equal to null, so this
                // waits for the window to be destroyed.
                Assert.True(UnityHost.RunUntil(() => window == null, 120));
            }
        }
    }
}
