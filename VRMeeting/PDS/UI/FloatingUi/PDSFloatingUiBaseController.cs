using UnityEngine;

namespace VRMeeting.PDS.UI.FloatingUi
{
    /// <summary>
    /// A floating copy of a content window (its mirror window); the close events name the one to close
    /// </summary>
    public class PDSFloatingUiBaseController : MonoBehaviour
    {
    }
}
