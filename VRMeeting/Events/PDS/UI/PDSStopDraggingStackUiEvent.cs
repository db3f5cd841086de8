/*
 * Immutable message pairing a PDSUiStackObj with a hand. Unlike the start message, the hand has no
 * default and must be supplied.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI
{
	public class PDSStopDraggingStackUiEvent
	{
		public readonly PDSUiStackObj uiObj;
		public readonly CommonComponent.Hand hand;

		public PDSStopDraggingStackUiEvent(PDSUiStackObj inUiObj, CommonComponent.Hand inHand)
		{
			uiObj = inUiObj;
			hand = inHand;
		}
	}
}
