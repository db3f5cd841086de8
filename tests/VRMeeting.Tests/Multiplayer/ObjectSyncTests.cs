/*
 * Checks model pose sync in both directions between Ann's program and a second client, Bob, inside
 * a WindowsRoom. Bob's client registers a processor for unreliable messages with id 42, unpacks
 * each one as a MultiplayerSyncObjectTransformAndVelocityMessage and keeps what matches. Ann moves
 * her model by setting its transform, and a pose that Bob sends must then land on her copy. The
 * second test first makes Ann a co-owner of Bob's model through the web service and a refresh,
 * then checks that her drag is sent. Each test ends with RoomModel.LeaveDevice.
 */
using CommonComponent;
using CommonComponent.Multiplayer;
using UnityEngine;
using VRMeeting.Gizmo3D;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Media;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    /// <summary>
    /// The object sync manager on the program's app root (MultiplayerObjectDataSyncManager under the model transform sync
    /// manager) starts with the room join: it sends the pose of Ann's shared model to Bob's client when she moves it, and
    /// puts her copy where Bob's client sends it.
    /// </summary>
    public class ObjectSyncTests
    {
        [Fact]
        public void AnnsMovedModelReachesBobsClientAndThePoseHeSendsMovesHerCopy()
        {
            using (var room = new WindowsRoom())
            {
                ModelControl model = RoomModel.ShareAnnsQuad(room);
                string id = model.ObjectId.ToString();
                // Starts empty, so the wait below passes only on a message that carries this
                // model's id.
                var received = new MultiplayerSyncObjectTransformAndVelocityMessage();
                bool lost = false;
                room.Bob.RegisterUnreliableMultiplayerMessageProcessor(m =>
                {
                    // Only id 42 is read, the same id Bob uses for his own send below, and every
                    // other message is ignored.
                    if (m.messageId != 42) return;
                    var message = new MultiplayerSyncObjectTransformAndVelocityMessage();
                    message.UnPackBytesData(m.data);
                    // Photon may lose an unreliable message: the first one with her dragged pose is lost on the way.
                    if (!lost && message.objectTransformData.position == new Vector3(2, 1, 3)) { lost = true; return; }
                    // This line is reached only after the first message with the dragged pose has
                    // been dropped, so the wait passes only if Ann's program sends that pose
                    // again.
                    received = message;
                });

                // Ann drags her model (as the gizmo's drag sets it).
                model.transform.position = new Vector3(2, 1, 3);
                // The message must carry both the model's id and the dragged position (2, 1, 3);
                // up to 300 frames are allowed.
                Assert.True(UnityHost.RunUntil(() => received.objectId == id && received.objectTransformData.position == new Vector3(2, 1, 3), 300), "pose not sent");

                // The pose is position (-1, 1, 4), rotated 90 degrees about y, with scale 2, sent
                // with zero velocity.
                var pose = new TransformData(new Vector3(-1, 1, 4), Quaternion.Euler(0, 90, 0), Vector3.one * 2);
                // NetworkTargets.OTHERS addresses everyone but Bob, so Ann's program receives it.
                room.Bob.SendMessageUnreliable(new MessageInfo(NetworkTargets.OTHERS, 42, new MultiplayerSyncObjectTransformAndVelocityMessage(id, pose, Vector3.zero).PackDataToBytes()));
                Assert.True(UnityHost.RunUntil(() => model.transform.position == pose.position, 300), "pose not applied");
                // The message carries scale as well as position, so localScale must become (2, 2,
                // 2).
                Assert.Equal(Vector3.one * 2, model.transform.localScale);
                RoomModel.LeaveDevice();
            }
        }

        [Fact]
        public void AnnsDragOfBobsModelSheCoOwnsReachesBobsClient()
        {
            using (var room = new WindowsRoom())
            {
                // Here the quad is shared with "bob" as its owner, so Ann does not own it until
                // the co-owner step.
                ModelControl model = RoomModel.ShareAnnsQuad(room, "bob");
                // Bob accepts Ann's request as his program does: Ann becomes a co-owner at the web service, then a refresh.
                bool saved = false;
                // Ann is saved as co-owner of Bob's model at its current pose; the error callback
                // does nothing, so a failure shows only as the wait below timing out.
                VRMeetingMultiplayerManager.instance.UpdateCoOwnerDataToServer(model.ObjectId, "bob", "ann", model.transform.position, model.transform.rotation, model.transform.localScale, s => saved = true, e => { });
                Assert.True(UnityHost.RunUntil(() => saved, 600));
                // Bob's refresh request is what makes Ann's copy pick up the new co-owner data.
                room.Bob.SendAskToRefresh3DModelDataMessage();
                Assert.True(UnityHost.RunUntil(() => model.IsCoOwner(), 300));
                bool received = false;
                room.Bob.RegisterUnreliableMultiplayerMessageProcessor(m =>
                {
                    var message = new MultiplayerSyncObjectTransformAndVelocityMessage();
                    if (m.messageId == 42) message.UnPackBytesData(m.data);
                    // The |= keeps the flag true once a matching message has come; for other ids
                    // the message stays empty and never matches.
                    received |= message.objectId == model.ObjectId.ToString() && message.objectTransformData.position == new Vector3(2, 1, 3);
                });

                // Ann, co-owner, drags Bob's model (as the gizmo's drag sets it).
                model.transform.position = new Vector3(2, 1, 3);
                Assert.True(UnityHost.RunUntil(() => received, 300), "co-owner's pose not sent");
                RoomModel.LeaveDevice();
            }
        }
    }
}
