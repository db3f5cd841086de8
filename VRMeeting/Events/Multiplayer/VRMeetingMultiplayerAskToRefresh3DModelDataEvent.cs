/*
 * Carries no payload beyond the sender's player ID, so the type alone conveys the refresh request.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerAskToRefresh3DModelDataEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerAskToRefresh3DModelDataEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
