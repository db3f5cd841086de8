/*
 * An empty marker message; constructing it records nothing beyond its type.
 */
namespace VRMeeting.Events.TelemetryEvents
{
    public class KeyboardInputRoomInfoEvent
    {
        public KeyboardInputRoomInfoEvent()
        {
        }
    }
}
