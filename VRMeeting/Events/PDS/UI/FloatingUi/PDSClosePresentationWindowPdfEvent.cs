/*
 * Immutable message holding one PDSFloatingUiPresentationNoteController reference. It has the same
 * shape as the non-Pdf close message.
 */
using VRMeeting.PDS.UI.FloatingUi;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSClosePresentationWindowPdfEvent
	{
		public readonly PDSFloatingUiPresentationNoteController targetUi;

		public PDSClosePresentationWindowPdfEvent(PDSFloatingUiPresentationNoteController inUi)
		{
			targetUi = inUi;
		}
	}
}
