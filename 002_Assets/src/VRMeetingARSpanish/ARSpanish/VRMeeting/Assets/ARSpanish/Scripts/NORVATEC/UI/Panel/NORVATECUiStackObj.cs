using UnityEngine;

namespace VRMeeting.NORVATEC.UI.Panel
{
    /// <summary>
    /// A UI object the stack handler places in a stack beside the sync menu.
    /// </summary>
    public class NORVATECUiStackObj : MonoBehaviour
    {
    }
}
