/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPrivateWebPageWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPrivateWebPageWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
