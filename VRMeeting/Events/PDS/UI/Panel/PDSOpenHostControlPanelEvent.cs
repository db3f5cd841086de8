/*
 * Immutable message holding the opening hand and a reference GameObject, both fixed by the
 * constructor.
 */
using UnityEngine;

namespace VRMeeting.Events.PDS.UI.Panel
{
	public class PDSOpenHostControlPanelEvent
	{
		public readonly CommonComponent.Hand OpenHand;
		public readonly GameObject RefGameObject;

		public PDSOpenHostControlPanelEvent(CommonComponent.Hand inHand, GameObject inGo)
		{
			OpenHand = inHand;
			RefGameObject = inGo;
		}
	}
}
