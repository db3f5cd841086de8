/*
 * Immutable message identifying a window by a guid string.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSCreatePublishedWindowEvent
	{
		public readonly string guid;

		public PDSCreatePublishedWindowEvent(string inGuid)
		{
			guid = inGuid;
		}
	}
}
