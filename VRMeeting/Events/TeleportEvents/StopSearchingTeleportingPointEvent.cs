/*
 * An instance stores no state; it acts purely as a typed signal.
 */
namespace VRMeeting.Events.TeleportEvents
{
    public class StopSearchingTeleportingPointEvent
    {
        public StopSearchingTeleportingPointEvent()
        {
        }
    }
}
