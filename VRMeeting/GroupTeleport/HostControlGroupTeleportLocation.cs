using UnityEngine;

namespace VRMeeting.GroupTeleport
{
    /// <summary>
    /// One spot of a group teleport region, where one participant lands (its transform is the pose).
    /// </summary>
    public class HostControlGroupTeleportLocation : MonoBehaviour
    {
    }
}
