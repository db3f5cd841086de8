/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSCloseChildPresentationWindowEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSCloseChildPresentationWindowEvent(PDSUiStackObj inUi) 
		{
			parentUi = inUi;
		}
	}
}
