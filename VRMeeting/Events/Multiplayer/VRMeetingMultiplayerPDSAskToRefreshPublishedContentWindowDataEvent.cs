/*
 * Carries no payload beyond the sender's player ID, so the type alone asks for published content
 * window data to be refreshed.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent(string senderPlayerId) 
            : base(senderPlayerId)
        {
        }
    }
}
