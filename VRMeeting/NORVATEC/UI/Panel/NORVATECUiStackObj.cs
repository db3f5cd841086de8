using VRMeeting.PDS.UI;

namespace VRMeeting.NORVATEC.UI.Panel
{
    /// <summary>
    /// A UI object the stack handler places in a stack beside the sync menu: the PDS stack UI object under the name the
    /// NORVATEC stack handler uses.
    /// </summary>
    public class NORVATECUiStackObj : PDSUiStackObj
    {
    }
}
