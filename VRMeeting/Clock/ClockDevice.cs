using UnityEngine;

namespace VRMeeting.Clock
{
    /// <summary>
    /// The meeting room's clock device, created by the online room state while the user is in the room.
    /// </summary>
    public class ClockDevice : MonoBehaviour
    {
    }
}
