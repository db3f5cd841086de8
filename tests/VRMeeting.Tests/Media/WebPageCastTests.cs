/*
 * Casts a loaded web page window to the first big screen through its status bar's share button and
 * cast sub menu. It then checks four things: the multiplayer cast event carries the local user's
 * id; the big screen manager reports screen 0 as sharing; the window sits at that screen's slot;
 * and the window ends up published. A loopback server serves a fixed page titled Plan, so the test
 * can wait for a real load before casting.
 */
using System.Linq;
using System.Text;
using SelteRen;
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
    /// Ann casts a web page window to big screen 1 through its status bar's cast sub menu: the others are told, the
    /// window is published and moves onto the screen.
    /// </summary>
    public class WebPageCastTests
    {
        [Fact]
        public void CastingAWebPageWindowPutsItOnTheBigScreen()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            using (var server = LoopbackServer.Start(url, path => Encoding.UTF8.GetBytes("<html><head><title>Plan</title></head></html>")))
            using (var room = new WindowsRoom(true))
            {
                // An id of a real account's length (the stream sender's log masks its channel name's middle).
                const string ann = "ann-7c1e9a4f";
                // The id is set before the window opens, so the cast event sent later carries it
                // as its sender.
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id = ann;
                WebView page = WebPageNavigationTests.OpenPage(url + "plan", out PDSContentWindowWebPageMenuController window);
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Plan", 600));
                // Recording starts only after the page has loaded, so only events caused by the
                // cast are matched.
                room.Record<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>();

                Login.SignInTests.Press(window.StatusBar.StatusBarView, "shareBtn");
                // Single fails if the sub menu holds no button, or more than one, for screen index
                // 0.
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 0).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.Equal(ann, room.WaitFor<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(e => e.screenIndex == 0).senderPlayerId);
                // Two steps let the screen manager take the window before its state and position
                // are read.
                UnityHost.Run(2);
                Assert.True(VRMeetingPDSBigScreenManager.instance.IsBigScreenSharing(0));
                Assert.Equal(VRMeetingPDSBigScreenManager.instance.GetBigScreenSlotTransform(0).position, window.transform.position);
                Assert.True(UnityHost.RunUntil(() => window.IsPublished, 300));
            }
        }
    }
}
