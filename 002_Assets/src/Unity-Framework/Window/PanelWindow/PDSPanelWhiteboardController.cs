namespace VRMeeting.PDS.UI.Panel
{
    // The whiteboard panel: the user's whiteboards, opened as whiteboard windows. The stack device opens and closes it from the sync menu like the other panels.
    public class PDSPanelWhiteboardController : PDSPanelBaseController
    {
    }
}
