/*
 * Checks what closing a window or leaving the room does to content windows. Each test opens a room
 * through WindowsRoom, records the multiplayer events it expects, presses buttons on a window's
 * status bar, and then waits with UnityHost.RunUntil for one of three things: the window being
 * destroyed, an event being sent, or the web service answering. The delete event is matched
 * against the guid taken from the publish event, so the delete checked always belongs to the same
 * window. Big-screen state is read from VRMeetingPDSBigScreenManager.instance, and the host lock
 * is sent through room.Bob.
 */
using VRMeeting.PDS.UI;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDSBigScreen;
using VRMeeting.Session;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class CloseTests
    {
        [Fact]
        public void ClosingAPublishedWindowTakesItFromBobAndAHostLockLocksPublishing()
        {
            using (var room = new WindowsRoom())
            {
                // Both event types are recorded before any button is pressed, so WaitFor can find
                // both the publish and the later delete.
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                // This guid identifies the window, and the delete event below must carry the same
                // guid.
                string guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>().guid;

                // Presses the close button through its InteractButton with the right hand, just as
                // a controller press does.
                window.StatusBar.transform.Find("closeBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.Equal(guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
                // A destroyed Unity object compares equal to null, so this waits until the closed
                // window has really been destroyed.
                Assert.True(UnityHost.RunUntil(() => window == null, 60));

                // Bob, the host, locks Ann's sharing: her room's host control device passes his lock on, and a new window
                // cannot be published.
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
                // (once it has the room's lock states it fetches as it starts: their answer would undo his lock)
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete][Leave]")), 300));
                room.Bob.SendHostControlLockShareSingleUserMessage("ann", true);
                // These two host steps let the lock message be handled before the next window
                // reads the lock state.
                UnityHost.Run(2);
                window = room.OpenPictureWindow("dog.png");
                Transform bar = window.StatusBar.StatusBarView.transform;
                // The second window is opened after the lock. Its bar view hides the publish
                // button and shows the locked variant in its place.
                Assert.False(bar.Find("publishBtn").gameObject.activeSelf);
                Assert.True(bar.Find("publishBtnLock").gameObject.activeSelf);
            }
        }

        [Fact]
        public void ClosingAPdfWindowCastToAScreenGivesTheScreenBackAndTakesTheWindowFromBob()
        {
            using (var room = new WindowsRoom(true))
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                PDSContentWindowPdfMenuController window = PublishTests.OpenPdfWindow(room);
                Login.SignInTests.Press(window.StatusBar, "shareBtn");
                // Single throws unless exactly one cast button has ScreenIndex 0. Casting also
                // publishes the window, so the publish event awaited next carries its guid.
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 0).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                string guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>().guid;
                // Screen 0 must report sharing before the close, so the check after the close
                // tests a real change.
                Assert.True(VRMeetingPDSBigScreenManager.instance.IsBigScreenSharing(0));

                Login.SignInTests.Press(window.StatusBar, "closeBtn");
                Assert.Equal(guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
                Assert.True(UnityHost.RunUntil(() => window == null, 120));
                // Once the window is gone, screen 0 no longer reports sharing.
                Assert.False(VRMeetingPDSBigScreenManager.instance.IsBigScreenSharing(0));
            }
        }

        [Fact]
        public void LeavingTheRoomStopsAllMySharing()
        {
            using (var room = new WindowsRoom(true))
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                // A window cast to a big screen is published too.
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                Login.SignInTests.Press(window.StatusBar, "shareBtn");
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 0).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                string guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>().guid;
                // The token is read while the user is still in the room. Both web queries below
                // use it after the room has been left.
                string token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                // The leave button's state change: the room's devices go, the content-window device with them.
                room.App.GoThrough(VRMeetingStateEnum.RoomDisconnectionState, VRMeetingStateEnum.UnloadRoomResourceState);
                // What the others (and late joiners) get from the web service afterwards: no window, no presenter on screen 0.
                string windows = null;
                PrenseterAndWebViewOwnerDatas screens = null;
                var web = new VrMeetingWebServiceHelper();
                // The error callback also fills windows, so the wait ends on either kind of
                // answer. The answer is then searched as raw text for the guid.
                web.GetContentWindowDataRequest(new GetContentWindowsInputData { token = token }, s => windows = s, e => windows = e);
                // The error callback here does nothing, so the wait below can only end once
                // screens holds a successful answer.
                web.GetContentRoomPresenterDataScreensRequest(new RetrieveContentRoomDataScreens { roomId = "520001", token = token }, d => screens = d, e => { });
                Assert.True(UnityHost.RunUntil(() => windows != null && screens != null, 300));
                Assert.DoesNotContain(guid, windows);
                // An entry for screen 0 may still be listed, but it must not have a presenter id.
                Assert.DoesNotContain(screens.screens, d => d.screenIndex == 0 && !string.IsNullOrEmpty(d.presenterId));
            }
        }

        [Fact]
        public void ClosingAPrivateWindowKeepsTheLaserPointerOfTheMenuStillOpen()
        {
            using (var room = new WindowsRoom())
            {
                // The sign-in menu the app is at holds the laser pointer; a window opened and closed meanwhile leaves it.
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                // The pointer is found by its child name under the right controller object.
                Transform pointer = VRSystem.instance.RightControllerManager.ControllerObj.transform.Find("LaserPointer");
                Assert.True(pointer.gameObject.activeSelf);
                Login.SignInTests.Press(window.StatusBar, "closeBtn");
                Assert.True(UnityHost.RunUntil(() => window == null, 60));
                // One more host step after the destroy, so anything the close does afterwards has
                // already run when the pointer is checked again.
                UnityHost.Run(1);
                Assert.True(pointer.gameObject.activeSelf);
            }
        }
    }
}
