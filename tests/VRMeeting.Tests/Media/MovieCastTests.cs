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
    /// is the one casting, and it moves onto the screen.
    /// </summary>
    public class MovieCastTests
    {
        [Fact]
        public void CastingTheMovieWindowPutsItOnTheBigScreen()
        {
            using (var server = MovieWindowTests.ServePlaylist("talk.mp4", "#EXTM3U\n#EXTINF:75.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom(true))
            {
                room.Record<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>();
                PDSContentWindowMovMenuController window = MovieWindowTests.OpenMovie(room, url, "talk.mp4");

                window.StatusBar.StatusBarView.OnOpenCastToBigScreenSubMenuClick();
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 1).OnCastToScreenBtnClick();
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(e => e.screenIndex == 1).senderPlayerId);
                UnityHost.Run(2);
                Assert.True(window.IsCastingToBigScreen(1));
                Assert.Equal(VRMeetingPDSBigScreenManager.instance.GetBigScreenSlotTransform(1).position, window.transform.position);
            }
        }
    }
}
