using UnityEngine;

namespace VRMeeting.Teleport
{
    /// <summary>
    /// The scene's teleporter; the start makes one when the scene has none.
    /// </summary>
    public partial class Teleporter : MonoBehaviour
    {
    }
}
