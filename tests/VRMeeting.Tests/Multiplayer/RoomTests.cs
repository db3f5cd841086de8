/*
 * Tests that start the program's app root, with its multiplayer manager as Ann's client and a
 * second manager on its own GameObject as Bob's, join both to the "meeting" room, and check which
 * EventBus events arrive and what the online-user data holds. The constructor builds a fresh app
 * per test, and Dispose tears it down, resetting PhotonServerStandIn on both sides so no room or
 * player carries over. Recorded events land in one shared list in arrival order, and several
 * assertions depend on that order.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.AvatarCollider;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Collab;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    /// <summary>
    /// The program started as VRMeeting.Start starts it: its app root's multiplayer manager is Ann's client; Bob's
    /// client is a second manager in the same process. Both reach the Photon server stand-in.
    /// </summary>
    public class RoomTests : IDisposable
    {
        private readonly AppRun app;
        private readonly VRMeetingMultiplayerManager ann;
        private readonly VRMeetingMultiplayerManager bob;
        /// <summary>
        /// Filled only by Record's listeners, in arrival order, so tests can index into it.
        /// </summary>
        private readonly List<object> events = new List<object>();

        public RoomTests()
        {
            // Reset before the app is built, so the app connects to an empty server.
            PhotonServerStandIn.Reset();
            app = new AppRun(new string[0]);
            // Registers the room name that every test passes to CollabRoom.Join.
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            ann = VRMeetingMultiplayerManager.instance;
            // Bob's client lives as long as this GameObject, so destroying the object ends his
            // client.
            bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
        }

        public void Dispose()
        {
            app.Dispose();
            PhotonServerStandIn.Reset();
        }

        private void Record<T>()
        {
            // Each call adds one listener that appends every event of type T, so only the types a
            // test registers appear in events.
            EventBus.StartListeningEvent<T>(e => events.Add(e));
        }

        [Fact]
        public void OthersJoiningAndLeavingTheRoomAreSeenAndKeptAsOnlineUsers()
        {
            Record<OtherPlayerJoinedRoomEvent>();
            Record<OtherPlayerLeftRoomEvent>();
            CollabRoom.Join(ann, "ann", "meeting");
            CollabRoom.Join(bob, "bob", "meeting");
            // Lets the host run so messages queued by both joins are delivered before the
            // assertions.
            UnityHost.Run(5);
            Assert.Contains(events, e => e is OtherPlayerJoinedRoomEvent j && j.userId == "bob");
            Assert.NotNull(VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob"));

            // Bob's program closes (its client leaves without its own callbacks, which here share Ann's user list).
            UnityEngine.Object.Destroy(bob.gameObject);
            UnityHost.Run(5);
            // The leave event carries the user object rather than a bare id, so the check goes
            // through Profile.Id.
            Assert.Contains(events, e => e is OtherPlayerLeftRoomEvent l && l.user.Profile.Id == "bob");
            Assert.Null(VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob"));
        }

        [Fact]
        public void ALateJoinerGetsTheCurrentStatusFromTheRoomAndAcknowledgesIt()
        {
            Record<VRMeetingMultiplayerCurrentStatusResponseEvent>();
            Record<VRMeetingMultiplayerAckEvent>();
            // Not recorded, so it does not count toward Assert.Single below; signing in as Ann
            // first makes her the response's sender.
            EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(e =>
            {
                CollabRoom.SignIn("ann");
                ann.SendCurrentStatusResponseMessage(e.userId, "deck.pptx", 3);
            });
            CollabRoom.Join(ann, "ann", "meeting");
            CollabRoom.Join(bob, "bob", "meeting");
            UnityHost.Run(5);

            VRMeetingMultiplayerCurrentStatusResponseEvent status = Assert.Single(events) as VRMeetingMultiplayerCurrentStatusResponseEvent;
            Assert.Equal(("ann", "deck.pptx", 3), (status.senderPlayerId, status.currentlyOpenedPptFileId, status.currentlyOpenedPptPageIndex));

            CollabRoom.SignIn("bob");
            // Echoes the response's sender as the original sender, so the ack travels back to
            // Ann's client.
            bob.SendAckMessage(status.senderPlayerId, 1);
            UnityHost.Run(5);
            // Index 1 because the status response was recorded first.
            VRMeetingMultiplayerAckEvent ack = events[1] as VRMeetingMultiplayerAckEvent;
            Assert.Equal(("bob", "ann", 1), (ack.senderPlayerId, ack.originalSenderId, ack.originalSerialNum));
        }

        [Fact]
        public void ALateJoinersStatusRequestTheOthersAliveAndAHandshakeReachTheOtherClient()
        {
            Record<VRMeetingMultiplayerCurrentStatusRequestEvent>();
            Record<VRMeetingMultiplayerAliveEvent>();
            Record<VRMeetingMultiplayerHandshakeEvent>();
            CollabRoom.Join(ann, "ann", "meeting");
            // Bob's joining sends his status request to the room.
            CollabRoom.Join(bob, "bob", "meeting");

            CollabRoom.SignIn("ann");
            ann.SendAliveMessage();
            ann.SendAvatarHandshakeMessage(new VRMeetingAvatarHandshakeController.HandshakeMatchData { otherUserId = "bob", isMaster = true }, TouchState.TouchStart);
            UnityHost.Run(5);

            // Expects Bob's join-time request, then Ann's alive message, then her handshake, in
            // that order.
            Assert.Equal(3, events.Count);
            Assert.Equal("bob", (events[0] as VRMeetingMultiplayerCurrentStatusRequestEvent).senderPlayerId);
            Assert.Equal("ann", (events[1] as VRMeetingMultiplayerAliveEvent).senderPlayerId);
            VRMeetingMultiplayerHandshakeEvent handshake = events[2] as VRMeetingMultiplayerHandshakeEvent;
            Assert.Equal(("ann", "bob", TouchState.TouchStart), (handshake.senderPlayerId, handshake.otherUserId, handshake.touchState));
        }

        [Fact]
        public void QuittingTheProgramTakesItsClientOutOfTheRoom()
        {
            CollabRoom.Join(ann, "ann", "meeting");

            // No host run follows, so leaving the room and disconnecting must already be done when
            // Quit returns.
            Application.Quit();
            Assert.False(ann.IsInRoom());
            Assert.False(ann.IsConnected());
        }
    }
}
