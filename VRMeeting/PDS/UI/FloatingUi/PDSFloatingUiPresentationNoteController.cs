namespace VRMeeting.PDS.UI.FloatingUi
{
    /// <summary>
    /// The presentation copy of a content window (shown to the presenter with its notes)
    /// </summary>
    public class PDSFloatingUiPresentationNoteController : PDSFloatingUiBaseController
    {
    }
}
