/*
 * Carries the initiating player's average hand speed as a Vector3 and a flag for the other hand
 * side; unlike most events here, its fields are not read-only and can be changed after
 * construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerCheckHighFiveSpeedEvent : VRMeetingMultiplayerBaseEvent
    {
        public Vector3 initiatorAvgHandSpeed;
        public bool otherHandSide;

        public VRMeetingMultiplayerCheckHighFiveSpeedEvent(
            string senderPlayerId, 
            Vector3 initiatorAvgHandSpeed,
            bool otherHandSide)
            : base(senderPlayerId)
        {
            this.initiatorAvgHandSpeed = initiatorAvgHandSpeed;
            this.otherHandSide = otherHandSide;
        }
    }
}
