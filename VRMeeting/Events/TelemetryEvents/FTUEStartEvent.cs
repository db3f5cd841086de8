/*
 * No data members; receivers tell this message apart only by type.
 */
namespace VRMeeting.Events.TelemetryEvents
{
    public class FTUEStartEvent
    {
        public FTUEStartEvent()
        {
        }
    }
}
