using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Base of the genie menu's buttons (each opens its tool, e.g. the camera); the buttons add nothing the files call.
    /// </summary>
    public class GenieButtonController : MonoBehaviour
    {
    }
}
