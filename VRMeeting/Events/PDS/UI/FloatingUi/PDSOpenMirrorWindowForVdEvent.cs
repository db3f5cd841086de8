/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenMirrorWindowForVdEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenMirrorWindowForVdEvent(PDSUiStackObj inUi) 
		{
			parentUi = inUi;
		}
	}
}
