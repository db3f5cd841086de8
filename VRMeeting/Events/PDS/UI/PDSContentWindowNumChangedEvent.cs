/*
 * Immutable message carrying a single int source object id.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSContentWindowNumChangedEvent
	{
		public readonly int sourceGoId;

		public PDSContentWindowNumChangedEvent(int inSourceGoId)
		{
			sourceGoId = inSourceGoId;
		}
	}
}
