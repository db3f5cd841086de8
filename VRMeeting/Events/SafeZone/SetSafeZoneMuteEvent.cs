/*
 * Immutable message carrying a single mute flag.
 */
namespace VRMeeting.Events.SafeZone
{
	public class SetSafeZoneMuteEvent
	{
		public readonly bool mute;

		public SetSafeZoneMuteEvent(bool mute)
		{
			this.mute = mute;
		}
	}
}
