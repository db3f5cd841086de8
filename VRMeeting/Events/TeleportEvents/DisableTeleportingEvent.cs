/*
 * Data-free message; nothing is stored, so every instance is interchangeable.
 */
namespace VRMeeting.Events.TeleportEvents
{
    public class DisableTeleportingEvent
	{
		public DisableTeleportingEvent()
		{

		}
	}
}
