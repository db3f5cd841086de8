#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs (AVATAR_ROOM, see the tests csproj).
using System;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    /// <summary>
    /// Ann's client is the started program (its app root holds the avatar managers); Bob's client is a second
    /// multiplayer manager in the process. Ann's program makes her own avatar and Bob's, and Bob's follows his poses.
    /// </summary>
    public class AvatarRoomTests : IDisposable
    {
        private readonly AppRun app;

        public AvatarRoomTests()
        {
            PhotonServerStandIn.Reset();
            app = new AppRun(new string[0]);
        }

        public void Dispose()
        {
            app.Dispose();
            PhotonServerStandIn.Reset();
        }

        private static void Join(VRMeetingMultiplayerManager client, string id)
        {
            VRMeetingDataManager.instance.UsersData.AddUser(id, id, UserStatus.Available, UserRelationship.Myself);
            client.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Local, "127.0.0.1", 5055, false, "1"));
            Assert.True(UnityHost.RunUntil(() => client.IsConnected(), 100), id + " not connected");
            client.JoinOrCreateRoom("meeting", true, 10, 1);
            Assert.True(UnityHost.RunUntil(() => client.IsInRoom(), 100), id + " not in room");
        }

        [Fact]
        public void EachUserInTheRoomGetsAnAvatarAndBobsFollowsThePosesHisClientSends()
        {
            VRMeetingPrefabManager.instance.LoadCommonPrefab();
            Assert.True(UnityHost.RunUntil(() => VRMeetingPrefabManager.instance.IsCommonPrefabLoaded, 100));
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            var bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
            Join(bob, "bob");
            Join(VRMeetingMultiplayerManager.instance, "ann");

            // What the room states do: sync the others, make the own avatar and the avatar of each user in the room.
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            avatars.StartSyncOtherPlayersAvatars();
            avatars.CreateSelfAvatar(0, Vector3.zero, Quaternion.identity);
            avatars.AddOtherPlayersAvatar("bob", false, false, Vector3.zero, Quaternion.identity);
            Assert.True(UnityHost.RunUntil(() => avatars.SelfAvatar != null && avatars.OtherPlayersAvatars.ContainsKey("bob"), 600), "avatars not made");
            Assert.Equal("ann", avatars.SelfAvatar.userId);

            // Bob's client sends his pose (as his avatar manager does): his avatar's head glides there.
            var head = new TransformData(new Vector3(2f, 1.6f, 3f), Quaternion.identity, Vector3.one);
            for (int i = 0; i < 30; i++)
            {
                var message = new MultiplayerSyncPlayerTransformMessage("bob", new TransformData(), head, null, null);
                bob.SendMessageUnreliable(new MessageInfo(NetworkTargets.OTHERS, 41, message.PackDataToBytes()));
                UnityHost.Run(1);
            }
            Assert.Equal(new Vector3(2f, 1.6f, 3f), avatars.OtherPlayersAvatars["bob"].hmd.position);
        }
    }
}
#endif
