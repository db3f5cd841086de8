/*
 * Takes the sender ID and the isAllowed flag from a VRMeetingPrivateTalkResponseMessage, copying
 * both into read-only fields.
 */
using UnityEngine;
using VRMeeting.Multiplayer;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingPrivateTalkResponseEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool isAllowed;
        public VRMeetingPrivateTalkResponseEvent(VRMeetingPrivateTalkResponseMessage message):base(message.senderPlayerId)
        {
            this.isAllowed = message.isAllowed;
        }
    }
}
