using UnityEngine;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// The pen tool button menu the whiteboard device keeps a reference to (nothing calls it yet).
    /// </summary>
    public class PDSWhiteboardPenButtonMenuController : MonoBehaviour
    {
    }
}
