/*
 * On press, raises PDSOpenFileBrowserPanelEvent on the EventBus for the pressing hand, with null
 * as its second argument.
 */
using CommonComponent;
using VRMeeting.Events.PDS.UI.Panel;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The genie menu's file browser button: its press opens the file browser panel in the pressing hand.
    /// </summary>
    public class FileBrowserGenieButtonController : GenieButtonController
    {
        public void OnButtonPressed(Hand hand, InputInfo info)
        {
            EventBus.TriggerEvent(new PDSOpenFileBrowserPanelEvent(hand, null));
        }
    }
}
