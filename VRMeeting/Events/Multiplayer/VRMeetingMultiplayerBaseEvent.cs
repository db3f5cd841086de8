/*
 * Root of every multiplayer event here: it stores only the sender's player ID, fixed at
 * construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerBaseEvent
    {
        public readonly string senderPlayerId;

        public VRMeetingMultiplayerBaseEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}
