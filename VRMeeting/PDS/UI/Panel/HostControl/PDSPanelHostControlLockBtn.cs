using VRMeeting.NORVATEC.UI.Panel.HostControl;

namespace VRMeeting.PDS.UI.Panel.HostControl
{
    /// <summary>
    /// The PDS host control panel's lock button: the NORVATEC panel's lock button under the name the PDS panel uses.
    /// </summary>
    public class PDSPanelHostControlLockBtn : NORVATECPanelHostControlLockBtn
    {
    }
}
