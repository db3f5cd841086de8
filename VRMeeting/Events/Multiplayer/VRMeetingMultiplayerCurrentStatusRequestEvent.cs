/*
 * Carries only the sender's player ID; the type itself asks for the current status.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerCurrentStatusRequestEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerCurrentStatusRequestEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
