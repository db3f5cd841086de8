namespace VRMeeting.PDS.UI.Panel.HostControl
{
    /// <summary>
    /// Host control in the PDS UI panel: the NORVATEC panel's helper (who is an enterprise user and who an enterprise host).
    /// </summary>
    public class HostControlHelper : VRMeeting.NORVATEC.UI.Panel.HostControl.HostControlHelper
    {
    }
}
