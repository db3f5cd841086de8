/*
 * Immutable message carrying a single region id string.
 */
namespace VRMeeting.Events.RoomSubregion
{
	public class EnterSubregionEvent
	{
		public readonly string regionId;

		public EnterSubregionEvent(string regionId)
		{
			this.regionId = regionId;
		}
	}
}
