namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// A pop-up dialog (the host code dialog) opened over the host control panel: the panel's buttons stop taking clicks.
    /// </summary>
    public class PDSHostControlOpenPopupDialogEvent
    {
    }
}
