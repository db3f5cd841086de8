/*
 * Reports a touch between the local avatar and one other user. It copies collider type, other user
 * and master flag out of the controller's match data, adds the touch state, and the base stores
 * the sender id and serial number.
 */
using VRMeeting.AvatarCollider;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: the local avatar's hand touches another user's avatar (sent to that user).
    /// </summary>
    [System.Serializable]
    public class VRMeetingAvatarHandshakeMessage : VRMeetingMultiplayerBaseMessage
    {
        public AvatarColliderType colliderType;
        public string otherUserId;
        public TouchState touchState;
        public bool isMaster;

        public VRMeetingAvatarHandshakeMessage(string senderPlayerId, int serialNum, VRMeetingAvatarHandshakeController.HandshakeMatchData handshakeMatchData, TouchState touchState) : base(senderPlayerId, serialNum)
        {
            this.colliderType = handshakeMatchData.colliderType;
            this.otherUserId = handshakeMatchData.otherUserId;
            this.isMaster = handshakeMatchData.isMaster;
            this.touchState = touchState;
        }
    }
}
