/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedWhiteboardWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPublishedWhiteboardWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
