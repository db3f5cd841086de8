/*
 * Immutable message pairing a PDSUiStackObj with a hand.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI
{
	public class PDSStartDraggingStackUiEvent
	{
		public readonly PDSUiStackObj parentUiObj;
		public readonly CommonComponent.Hand hand;

		/// <summary>
		/// The hand defaults to RIGHT when omitted, so callers using the left hand must pass it
		/// explicitly.
		/// </summary>
		public PDSStartDraggingStackUiEvent(PDSUiStackObj inParentUiObj, CommonComponent.Hand inHand = CommonComponent.Hand.RIGHT)
		{
			parentUiObj = inParentUiObj;
			hand = inHand;
		}
	}
}
