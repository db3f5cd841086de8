/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPrivatePptWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPrivatePptWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
