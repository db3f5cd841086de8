/*
 * Immutable message holding one PDSFloatingUiBaseController reference, set once by the
 * constructor.
 */
using VRMeeting.PDS.UI.FloatingUi;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSCloseMirrorWindowForPdfEvent
	{
		public readonly PDSFloatingUiBaseController targetUi;

		public PDSCloseMirrorWindowForPdfEvent(PDSFloatingUiBaseController inUi) 
		{
			targetUi = inUi;
		}
	}
}
