/*
 * Carries the content window GUID, the requester's ID and a reason string for a rejected control
 * request; the sender and the requester are stored separately, and the reason is passed through
 * unchecked.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerRejectRequestControlContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly string requesterId;
        public readonly string reason;

        public VRMeetingMultiplayerRejectRequestControlContentWindowEvent(
            string senderPlayerId
            , string inGuid
            , string inRequesterId
            , string inReason)
            : base(senderPlayerId)
        {
            guid = inGuid;
            requesterId = inRequesterId;
            reason = inReason;
        }
    }
}
