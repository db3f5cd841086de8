/*
 * Immutable message holding the opening hand and a reference GameObject, both fixed by the
 * constructor.
 */
using UnityEngine;

namespace VRMeeting.Events.PDS.UI.Panel
{
	public class PDSOpenFileBrowserPanelEvent
	{
		public readonly CommonComponent.Hand OpenHand;
		public readonly GameObject RefGameObject;

		public PDSOpenFileBrowserPanelEvent(CommonComponent.Hand inHand, GameObject inGo)
		{
			OpenHand = inHand;
			RefGameObject = inGo;
		}
	}
}
