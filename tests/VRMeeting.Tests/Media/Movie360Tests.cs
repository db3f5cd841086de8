/*
 * Exercises 360 playback of movies served from a loopback HLS playlist. The controller's static
 * flag forces the 360 controls, since nothing else marks the movie as 360. Each test clears the
 * flag in finally, so later tests in the process see normal movies. One test goes through an open
 * movie window's 360 button and publishing. The other goes through the file browser preview's
 * open-as-360 button. Both check that the shared sphere shows the movie's file.
 */
using System.Linq;
using System.Text;
using HTCMoviePlayer;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Start;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann watches an opened movie in 360 mode with the window's 360 button: the sphere around her shows the window's
    /// player; publishing the window then tells the others it is a 360 video they can join.
    /// </summary>
    public class Movie360Tests
    {
        [Fact]
        public void The360ButtonShowsTheMovieOnTheSphereAndPublishesItAs360()
        {
            // The movie is a 360 one (the web service stand-in marks none): the bar shows its 360 button.
            PDSContentWindowMovMenuController.Force360Video = true;
            try
            {
                // The playlist has one 20-second segment and an end tag, so the window sees a
                // short, complete movie at the returned url.
                using (var server = MovieWindowTests.ServePlaylist("dive.mp4", "#EXTM3U\n#EXTINF:20.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
                using (var room = new WindowsRoom())
                {
                    PDSContentWindowMovMenuController window = MovieWindowTests.OpenMovie(room, url, "dive.mp4");
                    // The 360 button is only checked once the window is playing.
                    Assert.True(UnityHost.RunUntil(() => window.IsPlay, 600));

                    Transform button360 = window.StatusBar.transform.Find("video360BtnGo");
                    Assert.True(button360.gameObject.activeSelf);
                    // The sphere is read right after the press, so the press shows it at once.
                    button360.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                    Video360SphereManager sphere = Video360SphereManager.Instance;
                    Assert.True(sphere.IsShow);
                    Assert.Equal("dive.mp4", sphere.FileName);
                    // A texture must be set, meaning the sphere takes its picture from the
                    // window's player.
                    Assert.NotNull(sphere.MovieTexture);

                    // Recording starts just before publishing, so WaitFor catches Ann's publish
                    // event.
                    room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                    Login.SignInTests.Press(window.StatusBar, "publishBtn");
                    room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.senderPlayerId == "ann");
                    // The published window's extraData is JSON for the movie's extra data, and its
                    // 360 mode flag must be set.
                    Assert.True(JsonUtility.FromJson<PDSContentWindowMovExtraData>(window.MyPublishedContentWindowData.extraData).is360VideoMode);
                }
            }
            finally
            {
                PDSContentWindowMovMenuController.Force360Video = false;
            }
        }

        /// <summary>The file browser's preview of a 360 movie: its "open as 360 video" button opens the movie on the sphere.</summary>
        [Fact]
        public void ThePreviewsOpenAs360ButtonOpensTheMovieOnTheSphere()
        {
            PDSContentWindowMovMenuController.Force360Video = true;
            try
            {
                using (var server = MovieWindowTests.ServePlaylist("dive.mp4", "#EXTM3U\n#EXTINF:20.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
                using (var room = new WindowsRoom())
                {
                    // The media service URL is pointed at the loopback playlist, so the preview
                    // streams from it.
                    MeetingServices.Server.MediaServiceUrl = url;
                    MeetingServices.Server.AddUserFile("ann", "dive.mp4", new byte[] { 0, 0, 0, 24 });
                    PDSPanelFileBrowserController browser = room.OpenFileBrowser();
                    room.PressFile("dive.mp4");
                    // The test waits for the preview's HLS-complete log line; the open-as-360
                    // button is pressed only after it.
                    Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("[PDSFileDisplayerForMov][OnMovieHlsComplete]")), 300));
                    // The button is found through the preview even when inactive and pressed with
                    // the right hand.
                    browser.GetComponentInChildren<PDSFileDisplayerForMov>(true).transform.Find("openAs360VideoBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                    // The sphere's instance can be null until the movie opens, so both are checked
                    // in the wait.
                    Assert.True(UnityHost.RunUntil(() => Video360SphereManager.Instance != null && Video360SphereManager.Instance.IsShow, 600));
                    Assert.Equal("dive.mp4", Video360SphereManager.Instance.FileName);
                }
            }
            finally
            {
                PDSContentWindowMovMenuController.Force360Video = false;
            }
        }
    }
}
