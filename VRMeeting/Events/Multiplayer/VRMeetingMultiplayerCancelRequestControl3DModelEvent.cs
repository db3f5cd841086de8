/*
 * Carries a model ID and a requester ID alongside the sender's player ID; because the requester is
 * stored separately, it need not be the same player as the sender.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerCancelRequestControl3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly long modelId;
        public readonly string requesterId;

        public VRMeetingMultiplayerCancelRequestControl3DModelEvent(string senderPlayerId
            , long inModelId
            , string inRequesterId)
            : base(senderPlayerId)
        {
            modelId = inModelId;
            requesterId = inRequesterId;
        }
    }
}
