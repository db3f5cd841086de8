/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenMirrorWindowForWebPageEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenMirrorWindowForWebPageEvent(PDSUiStackObj inUi)
		{
			parentUi = inUi;
		}
	}
}
