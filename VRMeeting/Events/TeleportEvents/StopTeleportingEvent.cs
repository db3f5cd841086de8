/*
 * No fields or logic; the message is identified by its type alone.
 */
namespace VRMeeting.Events.TeleportEvents
{
    public class StopTeleportingEvent
    {
        public StopTeleportingEvent()
        {
        }
    }
}
