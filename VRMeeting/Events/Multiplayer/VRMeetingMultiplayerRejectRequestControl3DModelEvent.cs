/*
 * Carries the model ID, the requester's ID and a reason string for a rejected control request; the
 * sender and the requester are stored separately, and the reason may be null or empty.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerRejectRequestControl3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly long modelId;
        public readonly string requesterId;
        public readonly string reason;

        public VRMeetingMultiplayerRejectRequestControl3DModelEvent(
            string senderPlayerId, 
            long inModelId, 
            string inRequesterId, 
            string inReason)
            : base(senderPlayerId)
        {
            modelId = inModelId;
            requesterId = inRequesterId;
            reason = inReason;
        }
    }
}
