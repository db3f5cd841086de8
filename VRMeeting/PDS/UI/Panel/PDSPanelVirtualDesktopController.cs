/*
 * Adds only a close handler to the panel base; it keeps no state and works by raising events.
 */
using CommonComponent;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.SyncMenu;

namespace VRMeeting.PDS.UI.Panel
{
    // The virtual desktop panel: the desktops of the user's computers a virtual desktop window can show. The stack device opens and closes it from the sync menu like the other panels.
    public class PDSPanelVirtualDesktopController : PDSPanelBaseController
    {
        // The close button: the stack device toggles the panel off (as the sync menu button does) and the desktop viewer's dialogs close with it.
        public void OnCloseBtnPressUp()
        {
            // Hand.RIGHT is sent whichever hand pressed; the viewer's close request follows the
            // toggle.
            EventBus.TriggerEvent(new PDSOpenVirtualDesktopPanelEvent(Hand.RIGHT, this.gameObject));
            EventBus.TriggerEvent(new PDSClosePanelEvent(PDSClosePanelEvent.PanelType.DesktopViewer));
        }
    }
}
