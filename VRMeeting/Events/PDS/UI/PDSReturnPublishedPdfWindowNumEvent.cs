/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedPdfWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPublishedPdfWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
