/*
 * Carries a safe zone on-or-off flag and a float radius; the radius is sent even when the zone is
 * disabled, and zero or negative values are not rejected here.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerSafeZoneEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool enabledSafeZone;
        public readonly float safeZoneRadius;
        public VRMeetingMultiplayerSafeZoneEvent(string senderPlayerId, bool enabledSafeZone, float safeZoneRadius) : base(senderPlayerId)
        {
            this.enabledSafeZone = enabledSafeZone;
            this.safeZoneRadius = safeZoneRadius;
        }
    }
}
