/*
 * Immutable message carrying a single int count, which is not range-validated here.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPanelNumEvent
	{
		public readonly int Number;

		public PDSReturnPanelNumEvent(int inNum)
		{
			Number = inNum;
		}
	}
}
