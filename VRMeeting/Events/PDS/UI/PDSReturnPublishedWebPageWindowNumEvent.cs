/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedWebPageWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPublishedWebPageWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
