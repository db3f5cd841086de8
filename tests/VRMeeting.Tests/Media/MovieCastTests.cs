/*
 * Casts Ann's movie window to a big screen and back while Bob holds control of it. The movie
 * window, opened from a loopback playlist, is cast through its status bar's share sub menu. The
 * test checks the sender, the casting state and that the window sits at the screen slot. It waits
 * for the published data's guid before Bob asks for control. Uncasting must then drop Bob from
 * both the window's data and the room's stored window.
 */
using System.Linq;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDSBigScreen;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann casts her movie window to big screen 2 through its status bar's cast sub menu: the movie window (not another)
    /// is the one casting, and it moves onto the screen; uncasting it takes back the control Bob was given.
    /// </summary>
    public class MovieCastTests
    {
        [Fact]
        public void CastingTheMovieWindowPutsItOnTheBigScreenAndUncastingTakesBackCoControl()
        {
            // One 75-second segment makes the duration read 01:15, one minute and fifteen seconds.
            using (var server = MovieWindowTests.ServePlaylist("talk.mp4", "#EXTM3U\n#EXTINF:75.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom(true))
            {
                // Cast events are recorded before the cast button is pressed.
                room.Record<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>();
                PDSContentWindowMovMenuController window = MovieWindowTests.OpenMovie(room, url, "talk.mp4");
                var duration = window.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Single(t => t.name == "durationText");
                // On failure, the message shows the duration text actually shown.
                Assert.True(UnityHost.RunUntil(() => duration.text.Contains("01:15"), 600), duration.text);

                // The share button opens the sub menu that holds one cast button per screen.
                Login.SignInTests.Press(window.StatusBar.StatusBarView, "shareBtn");
                // Single fails unless exactly one cast button has screen index 1.
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 1).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(e => e.screenIndex == 1).senderPlayerId);
                UnityHost.Run(2);
                Assert.True(window.IsCastingToBigScreen(1));
                // Casting moves the window onto the slot of screen index 1, at exactly the slot's
                // position.
                Assert.Equal(VRMeetingPDSBigScreenManager.instance.GetBigScreenSlotTransform(1).position, window.transform.position);

                // Bob gets control of the cast movie; uncasting it takes the control back (the bar's co-owner icon).
                // (Published once the cast's publish is answered: its data has the guid then.)
                Assert.True(UnityHost.RunUntil(() => !string.IsNullOrEmpty(window.MyPublishedContentWindowData?.guid), 300));
                // Bob asks for control of the window by its published guid, naming Ann as owner.
                room.Bob.SendPDSRequestControlContentWindowMessage(window.MyPublishedContentWindowData.guid, "ann", "bob");
                PDSRequestWindowControlUiController panel = null;
                // The request panel lives under the window and counts only once it is active.
                Assert.True(UnityHost.RunUntil(() => (panel = window.GetComponentInChildren<PDSRequestWindowControlUiController>()) != null && panel.gameObject.activeSelf, 300));
                Login.SignInTests.Press(panel, "acceptBtn");
                Assert.True(UnityHost.RunUntil(() => window.MyPublishedContentWindowData.HasCoOwnerId("bob"), 300));
                // The share button must still be reachable while Bob is a co-owner, because the
                // uncast is done through it.
                Assert.True(window.StatusBar.StatusBarView.transform.Find("shareBtn").gameObject.activeInHierarchy);
                Login.SignInTests.Press(window.StatusBar.StatusBarView, "shareBtn");
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSUnCastScreenBtn>().Single(b => b.ScreenIndex == 1).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.True(UnityHost.RunUntil(() => !window.MyPublishedContentWindowData.HasCoOwnerId("bob"), 300));
                // A null co-owner list counts as the empty string, so the assertion means the
                // stored window has no co-owners.
                Assert.Empty(PublishTests.RoomWindows().Single().coOwnerIds ?? "");
            }
        }
    }
}
