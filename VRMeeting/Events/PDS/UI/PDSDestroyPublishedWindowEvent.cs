/*
 * Immutable message identifying a window by a guid string.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSDestroyPublishedWindowEvent
	{
		public readonly string guid;

		public PDSDestroyPublishedWindowEvent(string inGuid)
		{
			guid = inGuid;
		}
	}
}
