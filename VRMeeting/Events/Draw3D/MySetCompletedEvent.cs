/*
 * Event wrapping the finished room data request of the save in one read-only field, for listeners
 * reading its result.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>The local player's 3D drawing line was saved to the room.</summary>
    public class MySetCompletedEvent
    {
        public readonly VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData;

        public MySetCompletedEvent(VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData)
        {
            this.inData = inData;
        }
    }
}
