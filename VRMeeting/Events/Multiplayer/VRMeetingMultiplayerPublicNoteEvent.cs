/*
 * Carries only the sender's player ID; the event type itself is the message.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPublicNoteEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerPublicNoteEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
