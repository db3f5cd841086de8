using UnityEngine;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The monitor the 2D viewer's in-room canvas keeps a reference to (not set in this program).
    /// </summary>
    public class MonitorController : MonoBehaviour
    {
    }
}
