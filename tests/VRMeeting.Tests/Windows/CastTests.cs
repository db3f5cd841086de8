/*
 * Drives the cast sub menu of content window status bars and checks the big screens. The screen
 * manager must show the cast item, its presenter name and index preview, and must report sharing.
 * The cast window must sit on the screen's slot, stay undraggable while cast, and stay draggable
 * once uncast, also after a dropped connection forces it to be fetched again. WindowsRoom supplies
 * the room, ann's and Bob's clients, the event recording and the log used for the waits.
 */
using CommonComponent;
using Photon.Realtime;
using System.Linq;
using TMPro;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDSBigScreen;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class CastTests
    {
        [Fact]
        public void CastingAWindowToBigScreen2ShowsItThereWithItsPresenterAndUncastingFreesTheScreen()
        {
            using (var room = new WindowsRoom(true))
            {
                room.Record<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>();
                room.Record<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                var screens = VRMeetingPDSBigScreenManager.instance;
                // Two big screens exist. Indexes are 0-based while the labels show 1-based
                // numbers, so index 1 is screen 2.
                Assert.Equal(2, screens.GetBigScreenNumber());

                // Ann opens the cast sub menu with the window bar's share button: a button per screen, the screens show their index.
                window.StatusBar.transform.Find("shareBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                PDSCastScreenBtn castTo2 = window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 1);
                Assert.Equal("2", castTo2.transform.Find("IndexText").GetComponent<TextMeshProUGUI>().text);
                // While the cast sub menu is open, PreviewState 1 makes the screens show their
                // index.
                Assert.Equal(1, screens.GetBigScreenObject(1).GetComponentInChildren<Animator>().GetInteger("PreviewState"));

                // The name is set before the cast, so the screen's presenter label can be compared
                // with it.
                VRMeetingDataManager.instance.UsersData.Me.Profile.Name = "Ann Lee";
                castTo2.GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                // The cast goes out as a multiplayer event from ann for index 1; the 2 frames
                // after it let the screen take it up.
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(e => e.screenIndex == 1).senderPlayerId);
                UnityHost.Run(2);
                Assert.True(screens.IsBigScreenSharing(1));
                Assert.False(screens.IsBigScreenSharing(0));
                Assert.Equal("Ann Lee", screens.GetBigScreenObject(1).GetComponentInChildren<TextMeshPro>().text);
                // The cast closed the sub menu and with it the screens' index preview.
                Assert.Equal(0, screens.GetBigScreenObject(1).GetComponentInChildren<Animator>().GetInteger("PreviewState"));
                // Casting moves the window onto the screen's slot.
                Assert.Equal(screens.GetBigScreenSlotTransform(1).position, window.transform.position);
                // The connection is dropped only after the window is published, since her client
                // fetches the window again after rejoining.
                Assert.True(UnityHost.RunUntil(() => window.IsPublished, 300));
                // After a dropped connection her client fetches the window again: at the screen's size, it stays undraggable.
                PhotonServerStandIn.DropConnection(Photon.Pun.PhotonNetwork.NetworkingClient);
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("[PDSStackUiDevice][OnPlayerReJoinedRoomEvent][Leave]")), 300));
                // The cast window keeps the screen's size, so dragging stays off. Passing true
                // includes inactive children in the search.
                Assert.False(window.GetComponentInChildren<FaceHmdDraggable>(true).AllowDrag);
                // Another window's cast sub menu: the taken screen's button is disabled, the free one's is not.
                PDSStatusBarBaseView otherBar = room.OpenPictureWindow("dog.png").StatusBar.StatusBarView;
                otherBar.transform.Find("shareBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                PDSCastScreenBtn[] otherCastBtns = otherBar.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>();
                // Screen 2, taken by the first window, is disabled in the second window's menu,
                // while screen 1 is still free.
                Assert.False(otherCastBtns.Single(b => b.ScreenIndex == 1).GetComponent<InteractButton>().IsEnable);
                Assert.True(otherCastBtns.Single(b => b.ScreenIndex == 0).GetComponent<InteractButton>().IsEnable);

                Login.SignInTests.Press(window.StatusBar, "shareBtn");
                // The uncast button in the first window's sub menu frees index 1, and afterwards
                // the window no longer sits on the slot.
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSUnCastScreenBtn>().Single(b => b.ScreenIndex == 1).GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                room.WaitFor<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent>(e => e.screenIndex == 1);
                UnityHost.Run(2);
                Assert.False(screens.IsBigScreenSharing(1));
                Assert.NotEqual(screens.GetBigScreenSlotTransform(1).position, window.transform.position);
                // Fetched again after another dropped connection, it stays uncast: draggable.
                System.Func<int> fetches = () => room.App.Log.Count(l => l.Contains("[PDSStackUiDevice][OnGetContentWindowDataRequestComplete][Leave]"));
                // The fetch count is taken before the drop, so the wait sees a new fetch rather
                // than an earlier one.
                int fetched = fetches();
                PhotonServerStandIn.DropConnection(Photon.Pun.PhotonNetwork.NetworkingClient);
                Assert.True(UnityHost.RunUntil(() => fetches() > fetched, 300));
                Assert.True(window.GetComponentInChildren<FaceHmdDraggable>(true).AllowDrag);
            }
        }

        [Fact]
        public void TheCastersOwnScreenShowsHerAsPresenterUntilSheUncasts()
        {
            using (var room = new WindowsRoom(true))
            {
                // Ann alone: her own program, not Bob's, tells her screen.
                room.Bob.DisconnectToServer(true);
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                var screens = VRMeetingPDSBigScreenManager.instance;
                VRMeetingDataManager.instance.UsersData.Me.Profile.Name = "Ann Lee";
                Login.SignInTests.Press(window.StatusBar, "shareBtn");
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 1).GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                // Without Bob, the test waits on the screen state itself rather than on a recorded
                // cast event.
                Assert.True(UnityHost.RunUntil(() => screens.IsBigScreenSharing(1), 300));
                Assert.Equal("Ann Lee", screens.GetBigScreenObject(1).GetComponentInChildren<TextMeshPro>().text);

                Login.SignInTests.Press(window.StatusBar, "shareBtn");
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSUnCastScreenBtn>().Single(b => b.ScreenIndex == 1).GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.True(UnityHost.RunUntil(() => !screens.IsBigScreenSharing(1), 300));
            }
        }
        /// <summary>
        /// Creates a whiteboard through its create event, casts it to index 1, and checks that the
        /// board takes that slot's scale.
        /// </summary>
        [Fact]
        public void AnnsWhiteboardCastToBigScreen2SitsOnIt()
        {
            using (var room = new WindowsRoom(true))
            {
                room.Record<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>();
                room.Record<VRMeeting.Events.Whiteboard.WhiteboardWindowOpenEvent>();
                // The whiteboard dashboard's create button opens her new board's window (her requests carry her token).
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-cast-token";
                EventBus.TriggerEvent(new VRMeeting.Events.Whiteboard.WhiteboardCreateEvent(null, 1));
                // The board window opens in response to the create event. WaitFor takes its
                // controller from the open event recorded above.
                PDSContentWindowWhiteboardController board = room.WaitFor<VRMeeting.Events.Whiteboard.WhiteboardWindowOpenEvent>().whiteboardController;
                var screens = VRMeetingPDSBigScreenManager.instance;

                // The board bar's share button opens its cast sub menu; its screen 2 button casts the board there.
                board.StatusBar.transform.Find("shareBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                board.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 1).GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(e => e.screenIndex == 1).senderPlayerId);
                Assert.True(UnityHost.RunUntil(() => screens.IsBigScreenSharing(1), 300));
                // Cast on the screen, the board's scale matches the slot's localScale.
                Assert.Equal(screens.GetBigScreenSlotTransform(1).localScale, board.transform.localScale);
            }
        }
    }
}
