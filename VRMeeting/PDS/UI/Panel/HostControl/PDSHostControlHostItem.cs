using VRMeeting.NORVATEC.UI.Panel.HostControl;

namespace VRMeeting.PDS.UI.Panel.HostControl
{
    /// <summary>
    /// A user's row of the PDS host control panel: the NORVATEC panel's host item under the name the PDS panel uses.
    /// </summary>
    public class PDSHostControlHostItem : NORVATECHostControlHostItem
    {
    }
}
