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
        /// turns the viewer's camera to the window (content view, titled with Bob's name).</summary>
        [Fact]
        public void BobsPublishedWindowIsListedAndChoosingItShowsIt()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                OnlineRoomCanvasTests.EnterTheRoomAsViewer(app);
                OnlineRoomStateCanvasController canvas = null;
                Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null, 100), "no room canvas");
                ViewerContentWindowPanelController list = canvas.GetComponentInChildren<ViewerContentWindowPanelController>(true);
                Assert.Equal(0, list.ItemsCount);

                // Bob is in the room, puts his picture window in the room's windows and tells the room.
                VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false);
                bob.JoinRoom(Multiplayer.RoomFlowTests.Room);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                Assert.True(UnityHost.RunUntil(() => VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob") != null, 600), "bob not online");
                Publish(bob, "bob-cat");

                Assert.True(UnityHost.RunUntil(() => list.ItemsCount == 1, 600), "window not listed");
                canvas.OnContentWindowIconClick();
                list.GetComponentInChildren<ViewerContentWindowItemController>().OnItemClick();
                Assert.True(list.IsContentViewUiVisible);
                Assert.NotNull(list.SelectedContentWindowGameObject);
                Assert.Contains(app.Log, l => l == "[OnlineRoomStateCanvasController::SetCameraView] mode:ContentView");
                Assert.StartsWith("Bob - Picture", list.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text).First(t => t.StartsWith("Bob")));

                // With a second window listed, the arrows go from one to the other and back; close leaves the content view.
                Publish(bob, "bob-dog");
                Assert.True(UnityHost.RunUntil(() => list.ItemsCount == 2, 600), "second window not listed");
                GameObject cat = list.SelectedContentWindowGameObject;
                list.OnRightArrowButtonClick();
                Assert.NotEqual(cat, list.SelectedContentWindowGameObject);
                Assert.NotNull(list.SelectedContentWindowGameObject);
                list.OnLeftArrowButtonClick();
                Assert.Equal(cat, list.SelectedContentWindowGameObject);
                list.OnCloseButtonClick();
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

        private static void Publish(VRMeetingMultiplayerManager bob, string guid)
        {
            bool kept = false;
            new VrMeetingWebServiceHelper().UpdateContentWindowDataRequest(new UpdatePublishedContentWindowInputData
            {
                guid = guid, ownerId = "bob", ownerName = "Bob", contentType = "pic", belongRoomToken = "", scaleX = 1f, scaleY = 1f, scaleZ = 1f,
                genericData = JsonUtility.ToJson(new SingleFileData { name = "cat.png" }),
            }, r => kept = true, e => { }, true);
            Assert.True(UnityHost.RunUntil(() => kept, 600), "window not kept");
            bob.SendPublishNewContentWindowMessage(guid);
        }
    }
}
#endif
