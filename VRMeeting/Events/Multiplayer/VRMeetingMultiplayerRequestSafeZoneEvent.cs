/*
 * Carries only the sender's player ID; the type itself asks for the safe zone settings.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerRequestSafeZoneEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerRequestSafeZoneEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
