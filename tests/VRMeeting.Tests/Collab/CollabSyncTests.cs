using System;
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.Whiteboard;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    /// <summary>
    /// Ann's client is the started program's multiplayer manager, Bob's a second one; the collab tools' messages
    /// travel through the Photon server stand-in and come out as the events the tools listen to.
    /// </summary>
    public class CollabSyncTests : IDisposable
    {
        private readonly AppRun app;
        private readonly VRMeetingMultiplayerManager ann;
        private readonly VRMeetingMultiplayerManager bob;
        private readonly List<object> events = new List<object>();

        public CollabSyncTests()
        {
            PhotonServerStandIn.Reset();
            app = new AppRun(new string[0]);
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            ann = VRMeetingMultiplayerManager.instance;
            bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
            CollabRoom.Join(ann, "ann", "meeting");
            CollabRoom.Join(bob, "bob", "meeting");
        }

        public void Dispose()
        {
            app.Dispose();
            PhotonServerStandIn.Reset();
        }

        private void Record<T>()
        {
            EventBus.StartListeningEvent<T>(e => events.Add(e));
        }

        [Fact]
        public void AWhiteboardLineDrawnByAnnReachesBobAsANewLine()
        {
            Record<WhiteboardSyncLineDataEvent>();
            CollabRoom.SignIn("ann");
            ann.SendWhiteboardAddLineMessage("{\"boardId\":7}");
            UnityHost.Run(5);

            WhiteboardSyncLineDataEvent line = Assert.Single(events) as WhiteboardSyncLineDataEvent;
            Assert.Equal(("{\"boardId\":7}", false), (line.lineData, line.isSyncData));
        }

        [Fact]
        public void ALaserPenColourChangeIsMirroredToTheOthers()
        {
            Record<VRMeetingMultiplayerChangeLaserPenColorEvent>();
            CollabRoom.SignIn("ann");
            ann.SendChangeLaserPenColorMessage(2);
            UnityHost.Run(5);

            VRMeetingMultiplayerChangeLaserPenColorEvent colour = Assert.Single(events) as VRMeetingMultiplayerChangeLaserPenColorEvent;
            Assert.Equal(("ann", 2), (colour.senderPlayerId, colour.colorIndex));
        }

        [Fact]
        public void APrivateTalkInviteReachesOnlyTheInviteeAndADeclineComesBack()
        {
            Record<VRMeetingPrivateTalkInviteEvent>();
            Record<VRMeetingPrivateTalkResponseEvent>();
            CollabRoom.SignIn("ann");
            ann.SendPrivateTalkInviteMessage("bob");
            UnityHost.Run(5);
            VRMeetingPrivateTalkInviteEvent invite = Assert.Single(events) as VRMeetingPrivateTalkInviteEvent;
            Assert.Equal("ann", invite.senderPlayerId);

            CollabRoom.SignIn("bob");
            bob.SendPrivateTalkResponseMessage(invite.senderPlayerId, false);
            UnityHost.Run(5);
            VRMeetingPrivateTalkResponseEvent answer = events[1] as VRMeetingPrivateTalkResponseEvent;
            Assert.Equal(("bob", false), (answer.senderPlayerId, answer.isAllowed));
        }
    }
}
