/*
 * Immutable message pairing a user id string with a region id string.
 */
namespace VRMeeting.Events.RoomSubregion
{
	public class OtherPlayerEnterSubregionEvent
	{
		public readonly string userId;
		public readonly string regionId;

		public OtherPlayerEnterSubregionEvent(string userId, string regionId)
		{
			this.userId = userId;
			this.regionId = regionId;
		}
	}
}
