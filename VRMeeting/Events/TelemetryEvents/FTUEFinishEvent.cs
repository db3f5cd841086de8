/*
 * Holds no fields; the type alone forms the whole message.
 */
namespace VRMeeting.Events.TelemetryEvents
{
    public class FTUEFinishEvent
    {
        public FTUEFinishEvent()
        {
        }
    }
}
