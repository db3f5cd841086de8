/*
 * Checks that opening a movie from Ann's file browser starts a window that plays its HLS playlist,
 * shows the playlist's total duration and closes on its close button. ServePlaylist and OpenMovie
 * are shared with the sync tests. The first starts a loopback server that answers one playlist
 * path. The second points the media service at that server, stores the file for Ann and opens it
 * once its preview has loaded the playlist.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Start;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann opens a movie from the file browser: the window plays the movie's HLS playlist from the media service (a
    /// loopback server) and, the web service not knowing the duration, shows the playlist's duration once playing.
    /// </summary>
    public class MovieWindowTests
    {
        [Fact]
        public void OpeningAMovieShowsThePlaylistsDurationAndCloseClosesIt()
        {
            // A '#' in the movie's name stays in its stream's address (not taken as the address's fragment).
            using (var server = ServePlaylist("talk #2.mp4", "#EXTM3U\n#EXTINF:40.0,\na.ts\n#EXTINF:35.5,\nb.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom())
            {
                PDSContentWindowMovMenuController window = OpenMovie(room, url, "talk #2.mp4");

                var duration = window.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Single(t => t.name == "durationText");
                // The two segments add to 40.0 + 35.5 = 75.5 s, which the test expects shown as
                // 01:15.
                Assert.True(UnityHost.RunUntil(() => duration.text.Contains("01:15"), 600), duration.text);
                Assert.True(window.IsPlay);
                // The playing movie is neither blocked nor shown an error.
                Assert.False(((GameObject)typeof(PDSContentWindowMovMenuView).GetField("blockerGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.GetComponent<PDSContentWindowMovMenuView>())).activeSelf);
                Assert.False(((GameObject)typeof(PDSContentWindowMovMenuView).GetField("videoErrorPanelGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.GetComponent<PDSContentWindowMovMenuView>())).activeSelf);
                // Its bar's scale menu is closed.
                Assert.False(((GameObject)typeof(VRMeeting.PDS.UI.PDSStatusBarBaseView).GetField("scaleMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.StatusBar.StatusBarView)).activeSelf);
                // The window also asks for the movie's HD copy, which Ann's storage does not hold: told so at once, not retried.
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("not find hd movie data")), 600));
                // No retry log line means the missing HD copy was reported once and left at that.
                Assert.DoesNotContain(room.App.Log, l => l.Contains("Retry web API"));

                Login.SignInTests.Press(window.StatusBar, "closeBtn");
                // Unity's == returns true for a destroyed object, so this waits for the window to
                // be destroyed.
                Assert.True(UnityHost.RunUntil(() => window == null, 120));
            }
        }

        /// <summary>The media service: a loopback server (at <paramref name="url"/>) serving the movie's HLS playlist.</summary>
        internal static System.Net.HttpListener ServePlaylist(string name, string playlist, out string url)
        {
            // The trailing slash lets callers append the playlist name, as url + "talk.mp4.m3u8"
            // does.
            url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            // The request path is unescaped before comparing, so an escaped space or '#' in the
            // name still matches: "/talk%20%232.mp4.m3u8" becomes "/talk #2.mp4.m3u8". Every other
            // path gets null.
            return LoopbackServer.Start(url, path => Uri.UnescapeDataString(path) == "/" + name + ".m3u8" ? Encoding.UTF8.GetBytes(playlist) : null);
        }

        /// <summary>Ann opens the movie from the file browser once its preview has its playlist (served from
        /// <paramref name="mediaUrl"/>); the movie window is returned.</summary>
        internal static PDSContentWindowMovMenuController OpenMovie(WindowsRoom room, string mediaUrl, string name)
        {
            // Set before the file is pressed, so the preview fetches its playlist from the
            // loopback server.
            MeetingServices.Server.MediaServiceUrl = mediaUrl;
            MeetingServices.Server.AddUserFile("ann", name, new byte[] { 0, 0, 0, 24 });
            PDSPanelFileBrowserController browser = room.OpenFileBrowser();
            room.PressFile(name);
            // The open button is pressed only after the preview logs that its playlist is
            // complete.
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("[PDSFileDisplayerForMov][OnMovieHlsComplete]")), 300));
            // Passing true to GetComponentInChildren also searches inactive objects.
            Login.SignInTests.Press(browser.GetComponentInChildren<PDSFileDisplayerForMov>(true), "openBtn");
            PDSContentWindowMovMenuController window = null;
            Assert.True(UnityHost.RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<PDSContentWindowMovMenuController>()) != null, 600));
            return window;
        }
    }
}
