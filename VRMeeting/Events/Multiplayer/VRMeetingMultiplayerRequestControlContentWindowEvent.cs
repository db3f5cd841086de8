/*
 * Carries a content window GUID and a requester ID for a control request; the requester is stored
 * apart from senderPlayerId, so the two may differ.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerRequestControlContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly string requesterId;

        public VRMeetingMultiplayerRequestControlContentWindowEvent(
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
