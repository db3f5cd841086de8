/*
 * Immutable message naming the closing hand, a target GameObject and an untyped extra object.
 * Subclasses call this constructor and add no fields.
 */
using UnityEngine;

namespace VRMeeting.Events.PDS.UI.ContentWindow
{
	public class PDSCloseContentWindowBaseEvent
	{
		public readonly CommonComponent.Hand CloseHand;
		public readonly GameObject TargetGameObject;
		/// <summary>
		/// Untyped, so receivers must cast it themselves.
		/// </summary>
		public readonly object OtherInfo;

		public PDSCloseContentWindowBaseEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo) 
		{
			CloseHand = inCloseHand;
			TargetGameObject = inTargetGo;
			OtherInfo = inOtherInfo;
		}
	}
}
