/*
 * Carries the sender's player ID and a flag saying whether that player is now playing a 360 video,
 * both read-only after construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerOtherUserPlayerIsPlaying360VideoChangedEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool isPlaying360Video;

        public VRMeetingMultiplayerOtherUserPlayerIsPlaying360VideoChangedEvent(
            string senderPlayerId, bool isPlaying360Video)
            : base(senderPlayerId)
        {
            this.isPlaying360Video = isPlaying360Video;
        }
    }
}
