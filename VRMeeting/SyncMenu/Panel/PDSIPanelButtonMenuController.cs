using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Panel
{
    /// <summary>
    /// A button of the sync menu that opens a panel (file browser, web browser, whiteboard...); the one selected is
    /// announced with PDSPanelButtonSelectedEvent.
    /// </summary>
    public abstract class PDSIPanelButtonMenuController : MenuController
    {
    }
}
