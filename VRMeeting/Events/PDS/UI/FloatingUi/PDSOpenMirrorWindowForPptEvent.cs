/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenMirrorWindowForPptEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenMirrorWindowForPptEvent(PDSUiStackObj inUi)
		{
			parentUi = inUi;
		}
	}
}
