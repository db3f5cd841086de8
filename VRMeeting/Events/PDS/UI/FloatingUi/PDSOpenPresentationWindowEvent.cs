/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenPresentationWindowEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenPresentationWindowEvent(PDSUiStackObj inUi)
		{
			parentUi = inUi;
		}
	}
}
