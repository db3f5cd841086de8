/*
 * Builds the event from a VRMeetingAvatarHandshakeMessage: the message's sender ID goes to the
 * base constructor first, then its collider type, other user ID, touch state and master flag are
 * copied into read-only fields.
 */
using UnityEngine;
using VRMeeting.AvatarCollider;
using VRMeeting.Multiplayer;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerHandshakeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly AvatarColliderType colliderType;
        public readonly string otherUserId;
        public readonly TouchState touchState;
        public readonly bool isMaster;

        public VRMeetingMultiplayerHandshakeEvent(VRMeetingAvatarHandshakeMessage message):base(message.senderPlayerId)
        {
            this.colliderType = message.colliderType;
            this.otherUserId = message.otherUserId;
            this.touchState = message.touchState;
            this.isMaster = message.isMaster;
        }
    }
}
