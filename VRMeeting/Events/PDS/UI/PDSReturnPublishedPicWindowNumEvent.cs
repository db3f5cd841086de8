/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedPicWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPublishedPicWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
