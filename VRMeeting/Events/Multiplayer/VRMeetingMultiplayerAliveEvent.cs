/*
 * Holds the sender's player ID and a serial number, both fixed at construction and read-only
 * afterward.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerAliveEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int serialNum;

        public VRMeetingMultiplayerAliveEvent(string senderPlayerId, int serialNum) : base(senderPlayerId)
        {
            this.serialNum = serialNum;
        }
    }
}
