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
    }
}
