/*
 * Immutable message holding one CommonComponent.Hand value, fixed at construction.
 */
namespace VRMeeting.Events.PDS
{
	public class PDSStartDragUiEvent
	{
		public readonly CommonComponent.Hand dragHand;

		public PDSStartDragUiEvent(CommonComponent.Hand inHand)
		{
			dragHand = inHand;
		}
	}
}
