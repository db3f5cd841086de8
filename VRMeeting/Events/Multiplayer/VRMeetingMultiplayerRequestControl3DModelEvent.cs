/*
 * Carries a model ID and a requester ID for a control request; the requester is stored apart from
 * senderPlayerId, so the two may differ.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerRequestControl3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly long modelId;
        public readonly string requesterId;

        public VRMeetingMultiplayerRequestControl3DModelEvent(string senderPlayerId
            , long inModelId
            , string inRequesterId)
            : base(senderPlayerId)
        {
            modelId = inModelId;
            requesterId = inRequesterId;
        }
    }
}
