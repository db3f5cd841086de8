/*
 * Event wrapping the answered RequestRoomDataEvent in one read-only field that listeners take the
 * lines from, the same shape as GetDraw3DDataEvent.
 */
using VRMeeting.Events.RoomDataEvents;

namespace VRMeeting.Events.Draw3D
{
    /// <summary>
    /// The room's Draw3D lines as the meeting web service answered them (the Draw3D devices rebuild their lines from it).
    /// </summary>
    public class GetDraw3DStateResultEvent
    {
        public readonly RequestRoomDataEvent inData;

        public GetDraw3DStateResultEvent(RequestRoomDataEvent inData)
        {
            this.inData = inData;
        }
    }
}
