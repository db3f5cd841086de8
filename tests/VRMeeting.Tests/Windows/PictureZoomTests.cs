using CommonComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class PictureZoomTests
    {
        [Fact]
        public void ZoomingInAPrivatePictureShowsItBiggerUpToFourTimesWhereTheZoomInButtonGoes()
        {
            using (var room = new WindowsRoom())
            {
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                InteractButton zoomIn = window.StatusBar.transform.Find("zoomInBtn").GetComponent<InteractButton>();
                for (int i = 0; i < 6; i++)
                {
                    zoomIn.OnPressDown(Hand.RIGHT, null);
                }
                Assert.Equal(4f, window.transform.Find("displayer/displayImg").localScale.x);
                Assert.False(zoomIn.gameObject.activeSelf);
                // The zoom out button shows it a step smaller again.
                window.StatusBar.transform.Find("zoomOutBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.Equal(3.5f, window.transform.Find("displayer/displayImg").localScale.x);
                Assert.True(zoomIn.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ZoomingAndPanningAPublishedPictureReachesBob()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                window.StatusBar.OnPublishBtnClick();
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();

                window.StatusBar.transform.Find("zoomInBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.Equal(1.5f, room.WaitFor<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>().scaleX);

                // Ann drags the picture inside the window with the laser pointer.
                PDSUiZoomHelper picture = window.GetComponentInChildren<PDSUiZoomHelper>();
                var drag = new PointerEventData(EventSystem.current) { delta = new Vector2(30f, -10f) };
                picture.OnBeginDrag(drag);
                picture.OnDrag(drag);
                picture.OnEndDrag(drag);
                var moved = room.WaitFor<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>();
                Assert.Equal(30f, moved.x);
                Assert.Equal(-10f, moved.y);
                Assert.Equal(1.5f, moved.scaleY);
                // Her bar's reset button puts the picture back to its first size and place, Bob's too.
                window.StatusBar.transform.Find("resetMoveAndZoomBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.Equal(1f, window.transform.Find("displayer/displayImg").localScale.x);
                var reset = room.WaitFor<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>();
                Assert.Equal(0f, reset.x);
                Assert.Equal(0f, reset.y);
                Assert.Equal(1f, reset.scaleX);

                // Bob (a co-owner) zooms it to 2x: Ann's picture follows.
                room.Bob.SendPDSContentWindowUpdateImageMoveZoomMessage(moved.guid, 12f, 7f, 2f, 2f);
                Assert.True(UnityHost.RunUntil(() => window.transform.Find("displayer/displayImg").localScale.x == 2f, 300));
            }
        }
    }
}
