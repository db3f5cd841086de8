/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenPresentationWindowPdfEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenPresentationWindowPdfEvent(PDSUiStackObj inUi)
		{
			parentUi = inUi;
		}
	}
}
