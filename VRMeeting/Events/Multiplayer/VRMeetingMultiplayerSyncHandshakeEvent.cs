/*
 * Builds the event from a VRMeetingAvatarSyncHandshakeMessage: the message's sender ID goes to the
 * base constructor, then its collider type, master user ID, slave user ID and touch state are
 * copied field by field into read-only fields.
 */
using UnityEngine;
using VRMeeting.AvatarCollider;
using VRMeeting.Multiplayer;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerSyncHandshakeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly AvatarColliderType colliderType;
        public readonly string masterUserId;
        public readonly string slaveUserId;
        public readonly TouchState touchState;

        public VRMeetingMultiplayerSyncHandshakeEvent(VRMeetingAvatarSyncHandshakeMessage message):base(message.senderPlayerId)
        {
            this.colliderType = message.colliderType;
            this.masterUserId = message.masterUserId;
            this.slaveUserId = message.slaveUserId;
            this.touchState = message.touchState;
        }
    }
}
