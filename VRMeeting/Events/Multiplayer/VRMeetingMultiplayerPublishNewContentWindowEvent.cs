/*
 * Carries the GUID of the newly published content window, together with the sender's player ID.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPublishNewContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;

        public VRMeetingMultiplayerPublishNewContentWindowEvent(string senderPlayerId, string inGuid) 
            : base(senderPlayerId)
        {
            guid = inGuid;
        }
    }
}
