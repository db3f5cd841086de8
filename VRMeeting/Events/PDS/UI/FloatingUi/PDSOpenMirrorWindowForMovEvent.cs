/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenMirrorWindowForMovEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenMirrorWindowForMovEvent(PDSUiStackObj inUi) 
		{
			parentUi = inUi;
		}
	}
}
