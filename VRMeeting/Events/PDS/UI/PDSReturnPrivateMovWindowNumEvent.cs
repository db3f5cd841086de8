/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPrivateMovWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPrivateMovWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
