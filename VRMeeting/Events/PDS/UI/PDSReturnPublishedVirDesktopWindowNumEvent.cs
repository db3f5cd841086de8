/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedVirDesktopWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPublishedVirDesktopWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
