/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSCloseChildMirrorWindowEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSCloseChildMirrorWindowEvent(PDSUiStackObj inUi)
		{
			parentUi = inUi;
		}
	}
}
