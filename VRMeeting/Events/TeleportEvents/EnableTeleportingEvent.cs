/*
 * Holds nothing; its type is the only information an instance conveys.
 */
namespace VRMeeting.Events.TeleportEvents
{
    public class EnableTeleportingEvent
	{
		public EnableTeleportingEvent()
		{

		}
	}
}
