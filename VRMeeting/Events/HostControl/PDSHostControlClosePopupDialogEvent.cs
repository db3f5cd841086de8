namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// The pop-up dialog over the host control panel closed: the panel's buttons take clicks again.
    /// </summary>
    public class PDSHostControlClosePopupDialogEvent
    {
    }
}
