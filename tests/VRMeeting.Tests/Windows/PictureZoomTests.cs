/*
 * Checks zooming and panning in a picture window. It covers local zoom steps and their upper
 * bound, then the move-and-zoom events a published window sends on zoom, drag and reset, and
 * finally a zoom from room.Bob applied locally. The picture's scale and position are always read
 * from the window's displayer/displayImg child.
 */
using System.Linq;
using CommonComponent;
using UnityEngine;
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
                // Starting from scale 1 in steps of 0.5, six presses give 1.5, 2, 2.5, 3, 3.5 and
                // 4.
                for (int i = 0; i < 6; i++)
                {
                    zoomIn.OnPressDown(Hand.RIGHT, null);
                }
                Assert.Equal(4f, window.transform.Find("displayer/displayImg").localScale.x);
                // At scale 4 the zoom-in button is hidden.
                Assert.False(zoomIn.gameObject.activeSelf);
                // The zoom out button shows it a step smaller again.
                window.StatusBar.transform.Find("zoomOutBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                // One step out gives 4 - 0.5 = 3.5, and the zoom-in button shows again.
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
                // Fetch-complete log lines are counted before publishing, so the wait after it
                // needs a new fetch.
                int fetched = room.App.Log.Count(l => l.EndsWith("[OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow]"));
                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                // (Once the room's windows, fetched again on the publish, are set up: that puts the picture at its stored size and place.)
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Count(l => l.EndsWith("[OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow]")) > fetched, 300));

                window.StatusBar.transform.Find("zoomInBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                // A single step in from scale 1 sends scaleX 1.5.
                Assert.Equal(1.5f, room.WaitFor<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>().scaleX);

                // Ann points the right controller at the picture, holds the trigger, moves the pointer 0.3 m right and
                // 0.1 m down on it and lets go: the picture moves that far inside the window.
                Transform controller = Media.MovieSyncTests.PointAt(window.transform);
                Input.SetMouseButton(0, true);
                UnityHost.Run(2);
                // The controller moves along the window's own right and down axes.
                controller.position += window.transform.right * 0.3f - window.transform.up * 0.1f;
                UnityHost.Run(2);
                Input.SetMouseButton(0, false);
                UnityHost.Run(2);
                var moved = room.WaitFor<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>();
                // The event reports the move as x 0.3 and y -0.1, and scaleY keeps the 1.5 zoom.
                Assert.Equal(0.3f, moved.x, 3);
                Assert.Equal(-0.1f, moved.y, 3);
                Assert.Equal(1.5f, moved.scaleY);
                Assert.Equal(0.3f, window.transform.Find("displayer/displayImg").localPosition.x, 3);
                // Her bar's reset button puts the picture back to its first size and place, Bob's too.
                window.StatusBar.transform.Find("resetMoveAndZoomBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                // Reset sets the local scale back to 1 and sends position 0,0 with scale 1.
                Assert.Equal(1f, window.transform.Find("displayer/displayImg").localScale.x);
                var reset = room.WaitFor<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>();
                Assert.Equal(0f, reset.x);
                Assert.Equal(0f, reset.y);
                Assert.Equal(1f, reset.scaleX);

                // Bob (a co-owner) zooms it to 2x: Ann's picture follows.
                room.Bob.SendPDSContentWindowUpdateImageMoveZoomMessage(moved.guid, 12f, 7f, 2f, 2f);
                // Waits until room.Bob's zoom of 2 reaches the local picture.
                Assert.True(UnityHost.RunUntil(() => window.transform.Find("displayer/displayImg").localScale.x == 2f, 300));
            }
        }
    }
}
