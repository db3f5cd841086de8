/*
 * Drives a slide-deck window end to end in a two-player test room. A helper writes a three-slide
 * .pptx into Ann's file store, opens it through the file browser and waits for the window's first
 * slide. A second helper publishes the window and waits until Bob's side has fetched it. The tests
 * then press status-bar buttons and check the multiplayer events the room records, the stream
 * player's state and position, and the window's page and volume bar. Messages sent as Bob check
 * that Ann's window follows a co-owner.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Start;
using MovieTexture = HTCMoviePlayer.MovieTexture;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class PptStreamTests
    {
        [Fact]
        public void APublishedSlideShowPlaysTheNextSlideAndHoldsAtTheTransitionAfterItThenGoesBackReloadsAndUnpublishes()
        {
            using (var room = new WindowsRoom())
            {
                // Recording of page-change events starts before any press, so the events sent by
                // the presses below can be awaited.
                room.Record<VRMeetingMultiplayerPptContentWindowChangePageEvent>();
                PDSContentWindowPptMenuController window = OpenAndPublishDeck(room);

                // The press goes straight to the button's press handler with the right hand; from
                // slide 1 the next button must announce page 2.
                window.StatusBar.transform.Find("nextPageBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.Equal(2, room.WaitFor<VRMeetingMultiplayerPptContentWindowChangePageEvent>().page);
                MovieTexture player = null;
                // The deck plays as an HLS stream whose URL ends in the deck's name plus .m3u8.
                // The player is captured inside the condition so the later checks can read its
                // state and position.
                Assert.True(UnityHost.RunUntil(() => (player = UnityEngine.Object.FindObjectsOfType<MovieTexture>().FirstOrDefault(p => p.Url.EndsWith("/deck.pptx.m3u8"))) != null, 600));
                // Slide 2 starts at its transition (4 s in) and the stream holds where slide 3's starts (8 s).
                Assert.True(UnityHost.RunUntil(() => player.GetState() == MovieTexture.State.Pause, 1200));
                // The position is in milliseconds: 8 s reads as 8000. It is compared exactly, so
                // the hold must land on the transition and not past it.
                Assert.Equal(8000f, player.GetCurrentPosition());
                Assert.Equal(2, window.CurrentPage);

                // Bob (a co-owner) turns to slide 3: Ann's window follows.
                room.Bob.SendPptContentWindowChangePageMessage(window.MyPublishedContentWindowData.guid, 3);
                // Nothing is pressed locally, so the page can only change through Bob's message
                // being handled.
                Assert.True(UnityHost.RunUntil(() => window.CurrentPage == 3, 300));
                // Slide 3 is the last: the next button keeps it.
                Login.SignInTests.Press(window.StatusBar, "nextPageBtn");
                // This is checked at once with no frames run: the press leaves the page at 3
                // rather than moving past it.
                Assert.Equal(3, window.CurrentPage);

                // Previous goes back to slide 2 and reload plays it again, each told to Bob.
                window.StatusBar.transform.Find("previousPageBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                // The filter on page 2 skips any other page event recorded earlier in the test.
                Assert.Equal(2, room.WaitFor<VRMeetingMultiplayerPptContentWindowChangePageEvent>(e => e.page == 2).page);
                window.StatusBar.transform.Find("reloadPageBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.Equal(2, room.WaitFor<VRMeetingMultiplayerPptContentWindowChangePageEvent>().page);
                // Unpublishing takes it from Bob.
                string guid = window.MyPublishedContentWindowData.guid;
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                Login.SignInTests.Press(window.StatusBar, "unPublishBtn");
                Assert.Equal(guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
            }
        }

        [Fact]
        public void CloseClosesASlideShowWindow()
        {
            using (var room = new WindowsRoom())
            {
                // The deck is only opened, not published, so the window stays private to Ann.
                PDSContentWindowPptMenuController window = OpenDeck(room);
                // Not muted: the window offers to mute, not to unmute.
                Assert.False(window.transform.Find("unMuteBtn").gameObject.activeSelf);
                Login.SignInTests.Press(window.StatusBar, "closeBtn");
                // A destroyed Unity object compares equal to null, so the condition turns true
                // once closing has destroyed the window.
                Assert.True(UnityHost.RunUntil(() => window == null, 120));
            }
        }

        [Fact]
        public void MutingUnmutingAndSettingTheVolumeOfAPublishedSlideShowReachBobAndTheWindowsVolumeBar()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPptContentWindowChangeVolumeEvent>();
                PDSContentWindowPptMenuController window = OpenAndPublishDeck(room);
                // Passing true includes inactive children, so the bar is found even while it is
                // hidden.
                UnityEngine.UI.Slider volumeBar = window.GetComponentInChildren<UnityEngine.UI.Slider>(true);

                Login.SignInTests.Press(window, "muteBtn");
                var changed = room.WaitFor<VRMeetingMultiplayerPptContentWindowChangeVolumeEvent>();
                // Comparing one tuple checks the window's guid and the muted volume of 0 together.
                Assert.Equal((window.MyPublishedContentWindowData.guid, 0), (changed.guid, changed.volume));
                // Two frames run before the bar is read so the mute can reach it.
                UnityHost.Run(2);
                Assert.Equal(0f, volumeBar.value);

                // Unmuting gives back the volume from before, to the slide show's player too.
                Login.SignInTests.Press(window, "unMuteBtn");
                Assert.Equal(75, room.WaitFor<VRMeetingMultiplayerPptContentWindowChangeVolumeEvent>().volume);
                // FindObjectOfType takes the first player found, which relies on this deck's
                // player being the only one in the scene.
                Assert.Equal(75f, UnityEngine.Object.FindObjectOfType<MovieTexture>().GetVolume());

                // Ann drags the volume bar to 40 and lets it go.
                Media.MovieSyncTests.DragBar(volumeBar, 40f);
                Assert.Equal(40, room.WaitFor<VRMeetingMultiplayerPptContentWindowChangeVolumeEvent>().volume);

                // Bob (a co-owner) sets the volume to 30: Ann's volume bar follows.
                room.Bob.SendPptContentWindowChangeVolumeMessage(changed.guid, 30);
                // The integer volume 30 from Bob's message is expected to show as exactly 30 on
                // the bar.
                Assert.True(UnityHost.RunUntil(() => volumeBar.value == 30f, 300));
            }
        }

        /// <summary>Ann opens a three-slide deck from the file browser as a window and publishes it once its stream is there; returns once Bob has it.</summary>
        internal static PDSContentWindowPptMenuController OpenAndPublishDeck(WindowsRoom room)
        {
            PDSContentWindowPptMenuController window = OpenDeck(room);
            Login.SignInTests.Press(window.StatusBar, "publishBtn");
            // As a user, Ann goes on once the publish is answered (its reply gives the guid) and Bob's client has fetched the
            // window it announced (in this one process that fetch reaches Ann's device too and sets her window's page).
            Assert.True(UnityHost.RunUntil(() => window.MyPublishedContentWindowData?.guid is string g && g != ""
                && room.App.Log.Any(l => l.EndsWith("NoOwnerWindow] window : " + g)), 600));
            // Callers read the returned window's MyPublishedContentWindowData.guid to address
            // later messages to it.
            return window;
        }

        /// <summary>Ann opens a three-slide deck from the file browser as a window; returns once it has its slide show.</summary>
        private static PDSContentWindowPptMenuController OpenDeck(WindowsRoom room)
        {
            // The deck is built in memory as a zip with three empty slide entries under
            // ppt/slides. Passing true as leaveOpen keeps the memory stream usable after the
            // archive is disposed.
            var pptx = new MemoryStream();
            using (var zip = new ZipArchive(pptx, ZipArchiveMode.Create, true))
                for (int i = 1; i <= 3; i++) zip.CreateEntry("ppt/slides/slide" + i + ".xml");
            // ToArray comes after the archive's using ends, because disposing the archive is what
            // writes the zip's central directory. Bytes read earlier would not form a complete
            // zip.
            MeetingServices.Server.AddUserFile("ann", "deck.pptx", pptx.ToArray());
            PDSPanelFileBrowserController browser = room.OpenFileBrowser();
            room.PressFile("deck.pptx");
            // The browser's preview logs this line once it has the deck's page image, so the open
            // button below has a loaded file.
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("[OnPptPageIndexImageComplete] File size")), 300));
            browser.GetComponentInChildren<PDSFileDisplayerForPpt>().transform.Find("openBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
            UnityHost.Run(2);
            // Two frames let the window appear; FindObjectOfType assumes it is the only slide-deck
            // window in the scene.
            PDSContentWindowPptMenuController window = UnityEngine.Object.FindObjectOfType<PDSContentWindowPptMenuController>();
            // The window has its slide show once its first slide's notes show (the browser's preview logs under the
            // window's OnGetPptHlsComplete tag too, so that line comes before the window's data).
            Assert.True(UnityHost.RunUntil(() => window.GetCurrentPageComments() == "slide 1", 300));
            return window;
        }
    }
}
