/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI.FloatingUi
{
	public class PDSOpenMirrorWindowForPicEvent
	{
		public readonly PDSUiStackObj parentUi;

		public PDSOpenMirrorWindowForPicEvent(PDSUiStackObj inUi)
		{
			parentUi = inUi;
		}
	}
}
