/*
 * Event wrapping the finished RequestRoomDataEvent in a read-only field, so listeners take the
 * room's drawings from that request's data.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>The room's 3D drawings were got from the web service.</summary>
    public class GetDraw3DDataEvent
    {
        public readonly VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData;

        public GetDraw3DDataEvent(VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData)
        {
            this.inData = inData;
        }
    }
}
