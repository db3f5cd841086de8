using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class PublishTests
    {
        [Fact]
        public void APublishedWindowReachesBobAndUnpublishingTakesItBack()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");

                window.StatusBar.OnPublishBtnClick();
                var published = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                Assert.True(window.IsPublished);
                Assert.Equal("ann", published.senderPlayerId);
                Assert.Equal(window.MyPublishedContentWindowData.guid, published.guid);

                window.StatusBar.OnUnPublishBtnClick();
                Assert.Equal(published.guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
            }
        }
    }
}
