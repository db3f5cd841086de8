using System;
using UnityEngine;
using VRMeeting.Session;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class RoomJoinTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        private FileRoomData Join(string roomId, string code)
        {
            FileRoomData joined = null;
            new VrMeetingWebServiceHelper().JoinFileRoomRequest(new EnterContentRoomData { roomId = roomId, password = code }, d => joined = d, e => { });
            Assert.True(UnityHost.RunUntil(() => joined != null, 1800));
            return joined;
        }

        [Fact]
        public void WrongCodeIsRefusedWithTheServersReasonAndTheHostCodeMakesTheHost()
        {
            world.Server.AddRoom("888001", "h-1", "p-1", "dee-id");

            FileRoomData refused = Join("888001", "nope");
            Assert.False(refused.success);
            Assert.Equal("STRING_Web_Request_Error_Invalid_Request", world.Web.GetErrorMsgL10nKey(refused.error));

            FileRoomData joined = Join("888001", "h-1");
            Assert.True(joined.success && joined.isHost);
            Assert.False(string.IsNullOrEmpty(joined.token));
        }
    }
}
