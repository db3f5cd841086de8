using UnityEngine;

namespace VRMeeting.NameCard
{
    /// <summary>
    /// The device of the avatars' name cards in the meeting room, created by the online room state while the user
    /// is in the room.
    /// </summary>
    public class NameCardDevice : MonoBehaviour
    {
    }
}
