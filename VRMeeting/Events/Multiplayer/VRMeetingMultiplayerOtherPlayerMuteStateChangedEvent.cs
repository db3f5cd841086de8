/*
 * Carries the sender's player ID and a mute flag, both fixed at construction, reporting that
 * player's new mute state.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool isMute;

        public VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent(string senderPlayerId, bool isMute) 
            : base(senderPlayerId)
        {
            this.isMute = isMute;
        }
    }
}
