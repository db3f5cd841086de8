/*
 * Immutable message holding one CommonComponent.Hand value, fixed at construction.
 */
namespace VRMeeting.Events.PDS
{
	public class PDSEndDragUiEvent
	{
		public readonly CommonComponent.Hand dragHand;

		public PDSEndDragUiEvent(CommonComponent.Hand inHand)
		{
			dragHand = inHand;
		}
	}
}
