/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedPptWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPublishedPptWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
