/*
 * Takes the sender ID and a PrivateTalkStatus value from a VRMeetingPrivateTalkStatusMessage,
 * copying both into read-only fields at construction.
 */
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.PrivateTalk;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingPrivateTalkStatusEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly PrivateTalkStatus talkingStatus;

        public VRMeetingPrivateTalkStatusEvent(VRMeetingPrivateTalkStatusMessage message) : base(message.senderPlayerId)
        {
            this.talkingStatus = message.talkingStatus;
        }
    }
}
