/*
 * Pairs the sender's player ID with a LanneVo.AvatarPoseState value, both set once in the
 * constructor and read-only afterward.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerAvatarPoseStateChangeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly LanneVo.AvatarPoseState avatarPoseState;

        public VRMeetingMultiplayerAvatarPoseStateChangeEvent(string senderPlayerId, LanneVo.AvatarPoseState avatarPoseState)
            : base(senderPlayerId)
        {
            this.avatarPoseState = avatarPoseState;
        }
    }
}
