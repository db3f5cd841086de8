/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenMirrorWindowForPdfEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenMirrorWindowForPdfEvent(PDSUiStackObj inUi)
		{
			parentUi = inUi;
		}
	}
}
