/*
 * Takes only the sender ID from the VRMeetingPrivateTalkInviteMessage; no other field of the
 * message is copied.
 */
using UnityEngine;
using VRMeeting.Multiplayer;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingPrivateTalkInviteEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingPrivateTalkInviteEvent(VRMeetingPrivateTalkInviteMessage message):base(message.senderPlayerId)
        {
        }
    }
}
