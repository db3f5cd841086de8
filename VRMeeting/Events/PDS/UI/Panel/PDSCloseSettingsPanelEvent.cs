/*
 * Field-less message; its type alone is the signal, and it carries no parameters.
 */
namespace VRMeeting.Events.PDS.UI.Panel
{
	public class PDSCloseSettingsPanelEvent
	{
		public PDSCloseSettingsPanelEvent() { }
	}
}
