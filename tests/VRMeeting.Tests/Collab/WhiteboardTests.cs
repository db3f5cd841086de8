using System;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Whiteboard;
using VRMeeting.Whiteboard;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class WhiteboardTests : IDisposable
    {
        private readonly CollabRoom room = new CollabRoom();

        public void Dispose()
        {
            room.Dispose();
        }

        [Fact]
        public void AnnsNewWhiteboardIsKeptInTheFirstFreeSlotUntilSheDeletesIt()
        {
            CollabRoom.SignIn("ann");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-token";
            room.Record<WhiteboardCreateResultEvent>();
            room.Record<WhiteboardDeleteResultEvent>();
            room.Record<RetrieveWhiteboardListEvent>();
            // As VRMeetingOnlineRoomState.CreateWhiteboardDevice does when the room is entered.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.whiteboardDevicePrefab);

            // The whiteboard dashboard's create button (first slot).
            EventBus.TriggerEvent(new WhiteboardCreateEvent(null, 1));
            long boardId = room.WaitFor<WhiteboardCreateResultEvent>().whiteboardData.id;
            SingleWhiteboardData board = null;
            Assert.True(UnityHost.RunUntil(() =>
            {
                EventBus.TriggerEvent(new GetWhiteboardListEvent());
                WhiteboardDataSet list = room.Events.OfType<RetrieveWhiteboardListEvent>().Last().whiteboardDataSet;
                board = list == null ? null : list.whiteboards.FirstOrDefault(b => b.id == boardId);
                return board != null && board.CustomData.index == 1;
            }, 600));

            // The dashboard's delete button: the board is gone from her list.
            EventBus.TriggerEvent(new WhiteboardDeleteEvent(boardId));
            Assert.True(room.WaitFor<WhiteboardDeleteResultEvent>().isSucc);
            Assert.True(UnityHost.RunUntil(() =>
            {
                EventBus.TriggerEvent(new GetWhiteboardListEvent());
                return room.Events.OfType<RetrieveWhiteboardListEvent>().Last().whiteboardDataSet.whiteboards.Length == 0;
            }, 600));
        }
    }
}
