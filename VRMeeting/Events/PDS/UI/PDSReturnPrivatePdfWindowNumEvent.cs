/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPrivatePdfWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPrivatePdfWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
