using VRMeeting.PDS.UI;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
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
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                window.StatusBar.OnPublishBtnClick();
                string guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>().guid;

                window.StatusBar.OnCloseBtnClick();
                Assert.Equal(guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
                Assert.True(UnityHost.RunUntil(() => window == null, 60));

                // The host locks sharing (the host control device passes the host's lock on): a new window cannot be published.
                EventBus.TriggerEvent(new HostControlBeRequestedToLockShareEvent(true));
                window = room.OpenPictureWindow("dog.png");
                Transform bar = window.StatusBar.StatusBarView.transform;
                Assert.False(bar.Find("publishBtn").gameObject.activeSelf);
                Assert.True(bar.Find("publishBtnLock").gameObject.activeSelf);
            }
        }

        [Fact]
        public void LeavingTheRoomStopsAllMySharing()
        {
            using (var room = new WindowsRoom(true))
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                room.Record<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent>();
                // A window cast to a big screen is published too.
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                window.StatusBar.StatusBarView.OnOpenCastToBigScreenSubMenuClick();
                window.StatusBar.StatusBarView.CastToScreenSubMenu.GetComponentsInChildren<PDSCastScreenBtn>().Single(b => b.ScreenIndex == 0).OnCastToScreenBtnClick();
                string guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>().guid;

                // The leave button's state change: the room's devices go, the content-window device with them.
                room.App.GoThrough(VRMeetingStateEnum.RoomDisconnectionState, VRMeetingStateEnum.UnloadRoomResourceState);
                Assert.True(UnityHost.RunUntil(() => room.Events.OfType<VRMeetingMultiplayerDelContentWindowEvent>().Any(e => e.guid == guid)
                    && room.Events.OfType<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent>().Any(e => e.screenIndex == 0), 300));
            }
        }
    }
}
