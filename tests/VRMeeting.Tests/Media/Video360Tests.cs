/*
 * Bob publishes a paused movie in 360 mode. The test declines the dialog asking Ann to enter it,
 * then opens her sync menu and presses the short cut's join button, expecting the 360 sphere to
 * show with Bob as its owner. The sync menu device is created before Bob publishes so that the
 * short cut can appear.
 */
using CommonComponent;
using HTCMoviePlayer;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.SyncMenu.Sharing360VideoShortCut;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Bob shares his movie in 360 mode: Ann's program asks her to enter it; she declines, and later joins it from the
    /// short cut her sync menu shows while his 360 video is shared.
    /// </summary>
    public class Video360Tests
    {
        [Fact]
        public void SomeoneElsesShared360VideoGetsAShortCutThatJoinsIt()
        {
            using (var room = new WindowsRoom())
            {
                // As VRMeetingOnlineRoomState.CreateSyncMenuDevice does when the room is entered.
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
                // is360VideoMode in extraData is what sets this movie apart as a 360 share.
                room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    ownerName = "Bob", contentType = "mov",
                    genericData = JsonUtility.ToJson(new MovieHlsData { filename = "dive.mp4", hlsUrl = "http://127.0.0.1:1/dive.m3u8", totalVideoDuration = 20, movieStartTime = 1797003288218 }),
                    extraData = JsonUtility.ToJson(new PDSContentWindowMovExtraData { state = "pause", volume = 50, is360VideoMode = true, hdData = new MovieHlsData() }),
                });
                Assert.True(UnityHost.RunUntil(() => room.App.OpenDialog != null, 600), "no enter 360 dialog");
                // It names who shares.
                Assert.Contains("Bob", room.App.OpenDialog.transform.Find("messageText").GetComponent<TMPro.TextMeshProUGUI>().text);
                // Cancelling must leave the sphere hidden, which is checked before the short cut
                // is used.
                Login.SignInTests.Press(room.App.OpenDialog, "cancelButton");
                Video360SphereManager sphere = Video360SphereManager.Instance;
                Assert.False(sphere.IsShow);

                // Opening the sync menu for the right hand should show the short cut, since Bob's
                // 360 video is still shared.
                EventBus.TriggerEvent(new Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
                SyncMenuSharing360VideoHandler shortCut = null;
                Assert.True(UnityHost.RunUntil(() => (shortCut = Object.FindObjectOfType<SyncMenuSharing360VideoHandler>()) != null, 120), "no short cut");
                // It names who shares.
                var title = (TMPro.TextMeshProUGUI)typeof(SyncMenuSharing360VideoView).GetField("title", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<SyncMenuSharing360VideoView>());
                Assert.Contains("Bob", title.text);
                shortCut.transform.Find("JoinBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                // The join takes effect at once, with no frames run before the check.
                Assert.True(sphere.IsShow);
                Assert.Equal("Bob", sphere.OwnerName);
            }
        }
    }
}
