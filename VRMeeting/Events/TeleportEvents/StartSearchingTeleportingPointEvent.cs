/*
 * Field-less message type; only its runtime type carries meaning.
 */
namespace VRMeeting.Events.TeleportEvents
{
    public class StartSearchingTeleportingPointEvent 
    {
        public StartSearchingTeleportingPointEvent()
        {
        }
    }
}
