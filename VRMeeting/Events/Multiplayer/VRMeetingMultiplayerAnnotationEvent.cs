/*
 * Carries only the sender's player ID, so the event type itself is the whole message.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerAnnotationEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
