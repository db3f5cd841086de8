namespace VRMeeting.PDS.UI.Panel
{
    // The virtual desktop panel: the desktops of the user's computers a virtual desktop window can show. The stack device opens and closes it from the sync menu like the other panels.
    public class PDSPanelVirtualDesktopController : PDSPanelBaseController
    {
    }
}
