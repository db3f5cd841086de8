/*
 * Carries a content window GUID and a requester ID for withdrawing a control request; the
 * requester is kept apart from senderPlayerId.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerUnRequestControlContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly string requesterId;

        public VRMeetingMultiplayerUnRequestControlContentWindowEvent(
            string senderPlayerId
            , string inGuid
            , string inRequesterId)
            : base(senderPlayerId)
        {
            guid = inGuid;
            requesterId = inRequesterId;
        }
    }
}
