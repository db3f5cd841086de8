/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedMovWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPublishedMovWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
