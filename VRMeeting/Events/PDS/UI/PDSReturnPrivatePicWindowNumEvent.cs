/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPrivatePicWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPrivatePicWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
