/*
 * Checks casting a monitor window to big screen 0. The room records cast events before the share
 * button opens the cast sub menu, so the event the press sends can be waited for and its sender
 * checked. The window is then expected at the screen slot's position, with the screen marked as
 * sharing and the window published.
 */
using System.Linq;
using CommonComponent;
using UnityEngine;
using uWindowCapture;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDSBigScreen;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann casts the window of her PC's monitor to big screen 1 through its status bar's cast sub menu: the window is
    /// published, the others are told, and it moves onto the screen.
    /// </summary>
    public class DesktopCastTests
    {
        [Fact]
        public void CastingTheMonitorWindowPutsItOnTheBigScreen()
        {
            using (var room = new WindowsRoom(true))
            {
                // Recording starts before the press so the event it triggers is not missed.
                room.Record<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>();
                var window = VirtualDesktopWindowTests.OpenMonitorWindow();

                Login.SignInTests.Press(window.StatusBar.StatusBarView, "shareBtn");
                // `Single` fails the test if the sub menu has no button for screen 0, or more than
                // one.
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 0).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(e => e.screenIndex == 0).senderPlayerId);
                UnityHost.Run(2);
                Assert.True(VRMeetingPDSBigScreenManager.instance.IsBigScreenSharing(0));
                // The window is moved to exactly the slot's position.
                Assert.Equal(VRMeetingPDSBigScreenManager.instance.GetBigScreenSlotTransform(0).position, window.transform.position);
                // Publishing may end later than the move, so it gets its own wait.
                Assert.True(UnityHost.RunUntil(() => window.IsPublished, 300));
                // Clears the static monitor list for the tests that follow.
                DesktopStandIn.Desktops.Clear();
            }
        }
    }
}
