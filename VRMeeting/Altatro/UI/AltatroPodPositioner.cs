using UnityEngine;

namespace VRMeeting.Altatro.UI
{
    /// <summary>
    /// A spot of the room where the Altatro pod stands (its position and facing).
    /// </summary>
    public class AltatroPodPositioner : MonoBehaviour
    {
    }
}
