/*
 * Carries only the GUID of the content window whose control request is in progress, together with
 * the sender's player ID.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerUnderRequestingControlContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;

        public VRMeetingMultiplayerUnderRequestingControlContentWindowEvent(string senderPlayerId, string inGuid)
            : base(senderPlayerId)
        {
            guid = inGuid;
        }
    }
}
