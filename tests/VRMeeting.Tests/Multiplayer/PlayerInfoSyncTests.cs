/*
 * Connects two LoadBalancingClient instances with the same app id and region under
 * PhotonServerStandIn. Alice's player info goes into her custom properties before both clients
 * join "meeting", and Bob reads it from his view of her player. The test checks that
 * CreatePlayerProperties and GetPlayerInfoFromPhotonPlayer round-trip the fields.
 */
using System.Linq;
using CommonComponent;
using LanneVo;
using Photon.Realtime;
using VRMeeting.Multiplayer;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    public class PlayerInfoSyncTests
    {
        [Fact]
        public void OneClientsPlayerInfoReachesTheOtherClientOfTheRoom()
        {
            PhotonServerStandIn.Reset();
            AppSettings settings = new AppSettings { AppIdRealtime = "app", FixedRegion = "jp" };
            LoadBalancingClient alice = new LoadBalancingClient();
            LoadBalancingClient bob = new LoadBalancingClient();
            alice.ConnectUsingSettings(settings);
            bob.ConnectUsingSettings(settings);

            VRMeetingPlayerInfo aliceInfo = new VRMeetingPlayerInfo("alice", "Alice", 0, 0, 0, true, false, 3, AvatarPoseState.SitState,
                1.6f, 1.2f, 0.7f, avatarClothColorR: 0.5f, isHost: true, paidType: ESyncPaidType.Enterprise, isRoomOwner: true);
            // The properties are set before the join, so they are already on Alice's player when
            // Bob enters the room.
            alice.LocalPlayer.SetCustomProperties(PhotonNetworkUtility.CreatePlayerProperties(aliceInfo.ToPlayerInfo()));
            alice.OpJoinOrCreateRoom(new EnterRoomParams { RoomName = "meeting" });
            bob.OpJoinOrCreateRoom(new EnterRoomParams { RoomName = "meeting" });

            // Single requires exactly one non-local player in Bob's room, namely Alice.
            Player aliceSeenByBob = bob.CurrentRoom.Players.Values.Single(p => !p.IsLocal);
            VRMeetingPlayerInfo received = new VRMeetingPlayerInfo(PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(aliceSeenByBob));

            // isLocal comes back false because Bob is reading a remote player.
            Assert.Equal(("alice", "Alice", false, 3), (received.playerId, received.playerName, received.isLocal, received.vrHeadSetDevice));
            Assert.Equal((AvatarPoseState.SitState, 1.2f, 0.5f), (received.avatarPoseState, received.sitPoseHmdHeight, received.avatarClothColor[0]));
            Assert.Equal((ESyncPaidType.Enterprise, true, true), (received.paidType, received.isRoomOwner, received.isHost));
        }
    }
}
