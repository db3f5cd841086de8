using UnityEngine;

namespace VRMeeting.AvatarCollider
{
    /// <summary>
    /// Handshake between the local avatar and another user's avatar.
    /// </summary>
    public class VRMeetingAvatarHandshakeController : MonoBehaviour
    {
        /// <summary>
        /// A matched handshake: the touching collider, the other user, and whether the local user leads it.
        /// </summary>
        public class HandshakeMatchData
        {
            public AvatarColliderType colliderType;
            public string otherUserId;
            public bool isMaster;
        }
    }
}
