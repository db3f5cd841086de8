/*
 * Immutable message carrying a single hide flag.
 */
namespace VRMeeting.Events.SafeZone
{
	public class SetSafeZoneNameCardEvent
	{
		public readonly bool hide;

		public SetSafeZoneNameCardEvent(bool hide)
		{
			this.hide = hide;
		}
	}
}
