using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.NORVATEC.UI.ContentWindow
{
    /// <summary>
    /// The NORVATEC room's virtual desktop window: the PDS virtual desktop window, whose keyboard control makes it
    /// the focused window.
    /// </summary>
    public class NORVATECContentWindowVirtualDesktopMenuController : PDSContentWindowVirtualDesktopMenuController
    {
    }
}
