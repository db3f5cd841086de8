using UnityEngine;

namespace VRMeeting.SafeZone
{
    /// <summary>
    /// On the local avatar (VRMeetingAvatar adds it). Nothing in the tree reads a safe zone sensor's result, so it holds
    /// no members.
    /// </summary>
    public class SafeZoneSensor : MonoBehaviour
    {
    }
}
