using System.Linq;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Gizmo3D;
using VRMeeting.ModelInteraction;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Bob asks to control Ann's shared model: Ann's program shows her the request card, her reject keeps him out, and her accept of his next request makes Bob the
    /// model's co-owner and tells him.
    /// </summary>
    public class ModelCoControlTests
    {
        [Fact]
        public void RejectingBobsRequestKeepsHimOutAndAcceptingItMakesHimCoOwner()
        {
            using (var room = new WindowsRoom())
            {
                ModelControl model = RoomModel.ShareAnnsQuad(room);
                room.Record<VRMeetingMultiplayerAcceptRequestControl3dModelEvent>();
                room.Record<VRMeetingMultiplayerRejectRequestControl3DModelEvent>();

                // Ann first rejects Bob's request: he is told and stays out.
                room.Bob.Send3DModelRequestControlContentWindowMessage(model.ObjectId, "ann", "bob");
                Request3DModelControlUiController first = null;
                Assert.True(UnityHost.RunUntil(() => (first = Object.FindObjectOfType<Request3DModelControlUiController>()) != null, 300));
                // The card shows his name and his head snapshot, as a window's request card does.
                Assert.Equal("bob", first.transform.Find("RequesterName").GetComponent<TMPro.TextMeshPro>().text);
                Assert.True(UnityHost.RunUntil(() => first.transform.Find("AvatarIcon").gameObject.activeSelf, 300));
                Assert.Equal("PresetAvatar0Head", first.transform.Find("AvatarIcon").GetComponent<SpriteRenderer>().material.GetTexture("_TiledTex").name);
                Login.SignInTests.Press(first, "cancelBtn");
                Assert.Equal("bob", room.WaitFor<VRMeetingMultiplayerRejectRequestControl3DModelEvent>(e => e.modelId == model.ObjectId).requesterId);
                Assert.False(model.modelCoOwnerData.HasCoOwnerId("bob"));

                room.Bob.Send3DModelRequestControlContentWindowMessage(model.ObjectId, "ann", "bob");
                Request3DModelControlUiController card = null;
                Assert.True(UnityHost.RunUntil(() => (card = Object.FindObjectOfType<Request3DModelControlUiController>()) != null, 300));
                Login.SignInTests.Press(card, "acceptBtn");

                Assert.Equal("bob", room.WaitFor<VRMeetingMultiplayerAcceptRequestControl3dModelEvent>(e => e.modelId == model.ObjectId).requesterId);
                Assert.True(model.modelCoOwnerData.HasCoOwnerId("bob"));
                // The room's model data Bob's device fetches on the refresh names him too.
                string saved = null;
                new VrMeetingWebServiceHelper().GetContentRoomMultipleModelDataRequest(new VRMeeting.Session.RetrieveContentRoomData { token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token }, r => saved = r, e => saved = e);
                Assert.True(UnityHost.RunUntil(() => saved != null, 200));
                Assert.Contains("bob", JsonUtility.FromJson<VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent>(saved).data);
                RoomModel.LeaveDevice();
            }
        }

        [Fact]
        public void AnAcceptTheServiceRefusesLeavesBobNoCoOwnerAndTellsHimNo()
        {
            using (var room = new WindowsRoom())
            {
                ModelControl model = RoomModel.ShareAnnsQuad(room);
                room.Record<VRMeetingMultiplayerRejectRequestControl3DModelEvent>();
                room.Bob.Send3DModelRequestControlContentWindowMessage(model.ObjectId, "ann", "bob");
                Request3DModelControlUiController card = null;
                Assert.True(UnityHost.RunUntil(() => (card = Object.FindObjectOfType<Request3DModelControlUiController>()) != null, 300));

                // The service answers Ann's accept with an error, as RequestControlTests does for a window.
                System.Reflection.FieldInfo serverUrl = typeof(WebRequestManager).GetField("loginServerUrl", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                string service = WebRequestManager.Instance.LoginServerUrl;
                string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
                using (var server = LoopbackServer.Start(url, path => System.Text.Encoding.UTF8.GetBytes("{\"version\":\"1.0.0\",\"data\":null,\"error\":\"InvalidMeetingRoomId\"}")))
                {
                    serverUrl.SetValue(WebRequestManager.Instance, url);
                    Login.SignInTests.Press(card, "acceptBtn");
                    Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("UpdateRequesterDataToServer, Send web request error")), 600));
                    serverUrl.SetValue(WebRequestManager.Instance, service);
                }
                Assert.False(model.modelCoOwnerData.HasCoOwnerId("bob"));
                Assert.Equal("bob", room.WaitFor<VRMeetingMultiplayerRejectRequestControl3DModelEvent>(e => e.modelId == model.ObjectId).requesterId);
                RoomModel.LeaveDevice();
            }
        }

        [Fact]
        public void TheRoomCreatorGetsBackTheModelSheSharedInHerRoomWhenItsModelsAreFetched()
        {
            using (var room = new WindowsRoom(inOwnOffice: true))
            {
                // A model Ann shared in her office, owned since by Carl, who is not in it: fetching the room's models,
                // her device gives it back to her (and so it shows).
                ModelControl model = RoomModel.ShareAnnsQuad(room, "carl");
                string ann = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                Assert.True(UnityHost.RunUntil(() => model.modelControlOwner == ann, 300), "owner " + model.modelControlOwner);
                RoomModel.LeaveDevice();
            }
        }
    }
}
