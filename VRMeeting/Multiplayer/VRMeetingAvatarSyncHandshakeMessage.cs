/*
 * Names both sides of a handshake, as master and slave user ids, so every receiver can find both
 * avatars. It also carries the collider type and touch state next to the base sender id and serial
 * number.
 */
using VRMeeting.AvatarCollider;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: handshake of two avatars, sent to everyone to show it.
    /// </summary>
    [System.Serializable]
    public class VRMeetingAvatarSyncHandshakeMessage : VRMeetingMultiplayerBaseMessage
    {
        public string masterUserId;
        public string slaveUserId;
        public AvatarColliderType colliderType;
        public TouchState touchState;

        public VRMeetingAvatarSyncHandshakeMessage(string senderPlayerId, int serialNum, string masterUserId, string slaveUserId, AvatarColliderType colliderType, TouchState touchState) : base(senderPlayerId, serialNum)
        {
            this.masterUserId = masterUserId;
            this.slaveUserId = slaveUserId;
            this.colliderType = colliderType;
            this.touchState = touchState;
        }
    }
}
