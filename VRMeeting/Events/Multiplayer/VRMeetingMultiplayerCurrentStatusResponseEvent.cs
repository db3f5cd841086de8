/*
 * Carries the sender's currently opened PPT file ID and page index; both are taken as given, so a
 * null ID or any page number passes through unchanged.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerCurrentStatusResponseEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string currentlyOpenedPptFileId;
        public readonly int currentlyOpenedPptPageIndex;

        public VRMeetingMultiplayerCurrentStatusResponseEvent(
            string senderPlayerId, 
            string currentlyOpenedPptFileId, 
            int currentlyOpenedPptPageIndex) 
            : base(senderPlayerId)
        {
            this.currentlyOpenedPptFileId = currentlyOpenedPptFileId;
            this.currentlyOpenedPptPageIndex = currentlyOpenedPptPageIndex;
        }
    }
}
