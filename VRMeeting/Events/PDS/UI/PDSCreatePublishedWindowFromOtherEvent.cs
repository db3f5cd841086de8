/*
 * Immutable message identifying a window by a guid string.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSCreatePublishedWindowFromOtherEvent
	{
		public readonly string guid;
		public PDSCreatePublishedWindowFromOtherEvent(string inGuid)
		{
			guid = inGuid;
		}
	}
}
