/*
 * Carries only the sender's player ID; the event type is the message.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerDraw3DEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerDraw3DEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
