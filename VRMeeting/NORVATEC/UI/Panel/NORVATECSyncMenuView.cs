using VRMeeting.SyncMenu;

namespace VRMeeting.NORVATEC.UI.Panel
{
    /// <summary>
    /// The sync menu's view (where the panels opened from it start): the PDS sync menu's view under the name the
    /// NORVATEC stack handler uses.
    /// </summary>
    public class NORVATECSyncMenuView : PDSSyncMenuView
    {
    }
}
