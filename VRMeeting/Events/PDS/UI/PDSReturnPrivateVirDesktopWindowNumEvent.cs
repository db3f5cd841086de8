/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPrivateVirDesktopWindowNumEvent
	{
		public readonly int number;

		public PDSReturnPrivateVirDesktopWindowNumEvent(int inNumber)
		{
			number = inNumber;
		}
	}
}
