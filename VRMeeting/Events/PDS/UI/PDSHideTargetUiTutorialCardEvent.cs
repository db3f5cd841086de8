/*
 * Immutable message holding one PDSUiStackObj reference, set once by the constructor.
 */
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI
{
	public class PDSHideTargetUiTutorialCardEvent
	{
		public readonly PDSUiStackObj targetUiObj;

		public PDSHideTargetUiTutorialCardEvent(PDSUiStackObj inUi)
		{
			targetUiObj = inUi;
		}
	}
}
