using UnityEngine;

namespace VRMeeting.DebugFunctions
{
    /// <summary>
    /// Debug input object of the lobby for hand-made avatars; the landing state only creates and destroys it.
    /// </summary>
    public class DebugHandMadeAvatarDevice : MonoBehaviour
    {
    }
}
