namespace VRMeeting.PDS.UI.Panel
{
    // The web browser panel: the bookmarks and pages a user opens web page windows from. The stack device opens and closes it from the sync menu like the other panels.
    public class PDSPanelWebBrowserController : PDSPanelBaseController
    {
    }
}
