/*
 * Event wrapping the finished room data request of the redo save in one read-only field, for
 * listeners reading its result.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>The local player's redone 3D drawing line was saved to the room.</summary>
    public class MyRedoCompletedEvent
    {
        public readonly VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData;

        public MyRedoCompletedEvent(VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData)
        {
            this.inData = inData;
        }
    }
}
