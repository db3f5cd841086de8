/*
 * Takes the sender ID and a byte voGroupId from a VRMeetingPrivateTalkEstablishMessage; the byte
 * type bounds the group ID to 0 through 255.
 */
using UnityEngine;
using VRMeeting.Multiplayer;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingPrivateTalkEstablishEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly byte voGroupId;
        public VRMeetingPrivateTalkEstablishEvent(VRMeetingPrivateTalkEstablishMessage message) : base(message.senderPlayerId)
        {
            this.voGroupId = message.voGroupId;
        }
    }
}
