/*
 * Immutable message holding one PDSUiStackObj reference, set once.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI
{
	public class PDSSetFocusUiEvent
	{
		public readonly PDSUiStackObj targetUiObj;

		public PDSSetFocusUiEvent(PDSUiStackObj inUi)
		{
			targetUiObj = inUi;
		}
	}
}
