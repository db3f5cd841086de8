#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the online room canvas comes in with the room states (see there).
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;
using static VRMeeting.Events.UI.FileOpUiEvents;

namespace VRMeeting.Tests.Viewer
{
    public class ContentWindowListTests
    {
        /// <summary>Job 2: a picture Bob publishes in the room appears in the viewer's window list; choosing it there
        /// turns the viewer's camera to the window (content view, titled with Bob's name). One he casts shows him presenting.</summary>
        [Fact]
        public void BobsPublishedWindowIsListedAndChoosingItShowsIt()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                // Bob is in the room, puts his picture window in the room's windows and tells the room.
                VRMeetingMultiplayerManager bob = BobWithTheViewer(app, out OnlineRoomStateCanvasController canvas, out ViewerContentWindowPanelController list);
                Assert.Equal(0, list.ItemsCount);
                Publish(bob, "bob-cat");

                Assert.True(UnityHost.RunUntil(() => list.ItemsCount == 1, 600), "window not listed");
                canvas.transform.Find("UIRoot/contentWindowsButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                list.GetComponentInChildren<ViewerContentWindowItemController>().GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(list.IsContentViewUiVisible);
                Assert.NotNull(list.SelectedContentWindowGameObject);
                Assert.Contains(app.Log, l => l == "[OnlineRoomStateCanvasController::SetCameraView] mode:ContentView");
                Assert.StartsWith("Bob - Picture", list.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text).First(t => t.StartsWith("Bob")));

                // With a second window listed, the arrows go from one to the other and back; close leaves the content view.
                // It is cast to a big screen (its size is the screen's): Bob's item in the participant list shows him presenting.
                Publish(bob, "bob-dog", 3f);
                Assert.True(UnityHost.RunUntil(() => list.ItemsCount == 2, 600), "second window not listed");
                UserProfile2DView bobsItem = canvas.GetComponentInChildren<UserProfileScrollViewer>(true).GetComponentsInChildren<UserProfile2DView>(true).Single(v => v.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Any(t => t.text == "bob"));
                UnityHost.Run(1);
                Assert.True(((GameObject)typeof(UserProfile2DView).GetField("presenterIcon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bobsItem)).activeSelf);
                GameObject cat = list.SelectedContentWindowGameObject;
                list.transform.Find("UIRoot/rightArrowButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.NotEqual(cat, list.SelectedContentWindowGameObject);
                Assert.NotNull(list.SelectedContentWindowGameObject);
                list.transform.Find("UIRoot/leftArrowButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.Equal(cat, list.SelectedContentWindowGameObject);
                list.transform.Find("UIRoot/closeButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.False(list.IsContentViewUiVisible);
                // Bob unpublishes his second window (the service drops it, his client tells the room): it leaves the list.
                bool dropped = false;
                new VrMeetingWebServiceHelper().DeleteContentWindowDataRequest(new UpdatePublishedContentWindowInputData { guid = "bob-dog" }, r => dropped = true, e => { }, true);
                Assert.True(UnityHost.RunUntil(() => dropped, 600), "window not dropped");
                bob.SendDeleteContentWindowMessage("bob-dog", 0);
                Assert.True(UnityHost.RunUntil(() => list.ItemsCount == 1, 600), "window still listed");
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 2: Bob shares his movie in 360 mode; the viewer chooses it in the window list: the 360 video
        /// surrounds her with the hint whose leave button takes her out of it.</summary>
        [Fact]
        public void ViewerChoosesBobs360MovieAndLeavesItFromTheHint()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                VRMeetingMultiplayerManager bob = BobWithTheViewer(app, out OnlineRoomStateCanvasController canvas, out ViewerContentWindowPanelController list);
                Publish(bob, "bob-dive", 1f, "mov", JsonUtility.ToJson(new VRMeeting.Data.MovieHlsData { filename = "dive.mp4", hlsUrl = "http://127.0.0.1:1/dive.m3u8", totalVideoDuration = 20 }),
                    JsonUtility.ToJson(new VRMeeting.PDS.UI.ContentWindow.PDSContentWindowMovExtraData { state = "pause", volume = 50, is360VideoMode = true, hdData = new VRMeeting.Data.MovieHlsData() }));
                HTCMoviePlayer.Video360SphereManager sphere = HTCMoviePlayer.Video360SphereManager.Instance;
                ViewerContentWindowItemController movie = null;
                Assert.True(UnityHost.RunUntil(() => (movie = list.GetComponentsInChildren<ViewerContentWindowItemController>().FirstOrDefault(i => i.ItemType == "mov")) != null && sphere.IsPublishShow, 600), "360 movie not listed");

                canvas.transform.Find("UIRoot/contentWindowsButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                movie.GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(sphere.IsShow);
                UnityEngine.UI.Button leave = canvas.GetComponentInChildren<Viewer360HintController>(true).GetComponentInChildren<UnityEngine.UI.Button>(true);
                Assert.True(leave.gameObject.activeInHierarchy);
                leave.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.False(sphere.IsShow);
                Assert.False(leave.gameObject.activeInHierarchy);
                // Bob's movie leaves the room's windows (the service keeps them for the process).
                bool dropped = false;
                new VrMeetingWebServiceHelper().DeleteContentWindowDataRequest(new UpdatePublishedContentWindowInputData { guid = "bob-dive" }, r => dropped = true, e => { }, true);
                Assert.True(UnityHost.RunUntil(() => dropped, 600), "window not dropped");
            }
            PhotonServerStandIn.Reset();
        }

        // The viewer Ann in the room with its canvas and her window list; Bob's client joins and is online.
        private static VRMeetingMultiplayerManager BobWithTheViewer(AppRun app, out OnlineRoomStateCanvasController canvas, out ViewerContentWindowPanelController list)
        {
            OnlineRoomCanvasTests.EnterTheRoomAsViewer(app);
            OnlineRoomStateCanvasController found = null;
            Assert.True(UnityHost.RunUntil(() => (found = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null, 100), "no room canvas");
            canvas = found;
            list = canvas.GetComponentInChildren<ViewerContentWindowPanelController>(true);
            VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false);
            bob.JoinRoom(Multiplayer.RoomFlowTests.Room);
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            Assert.True(UnityHost.RunUntil(() => VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob") != null, 600), "bob not online");
            return bob;
        }

        // Bob's window (a picture unless given), published at the given size (a big screen's size, not one of the scale menu's, is cast).
        private static void Publish(VRMeetingMultiplayerManager bob, string guid, float scale = 1f, string type = "pic", string generic = null, string extra = null)
        {
            bool kept = false;
            new VrMeetingWebServiceHelper().UpdateContentWindowDataRequest(new UpdatePublishedContentWindowInputData
            {
                guid = guid, ownerId = "bob", ownerName = "Bob", contentType = type, belongRoomToken = "", scaleX = scale, scaleY = scale, scaleZ = scale,
                genericData = generic ?? JsonUtility.ToJson(new SingleFileData { name = "cat.png" }), extraData = extra,
            }, r => kept = true, e => { }, true);
            Assert.True(UnityHost.RunUntil(() => kept, 600), "window not kept");
            bob.SendPublishNewContentWindowMessage(guid);
        }
    }
}
#endif
