/*
 * Immutable message holding one PDSFloatingUiPresentationNoteController reference, set once by the
 * constructor.
 */
using VRMeeting.PDS.UI.FloatingUi;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSClosePresentationWindowEvent
	{
		public readonly PDSFloatingUiPresentationNoteController targetUi;

		public PDSClosePresentationWindowEvent(PDSFloatingUiPresentationNoteController inUi)
		{
			targetUi = inUi;
		}
	}
}
