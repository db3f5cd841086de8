/*
 * Carries the start of a remote drag on a content window: the window guid, the sender's time stamp
 * and the hand that grabbed it.
 */
using UnityEngine;
using CommonComponent;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerStartDragContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        /// <summary>
        /// Unlike the end drag message, the start carries a time stamp but no position or rotation.
        /// </summary>
        public readonly long timeStamp;
        public readonly Hand handId;

        public VRMeetingMultiplayerStartDragContentWindowEvent(
            string senderPlayerId, 
            string inGuid,
            long inTimeStamp,
            Hand inHandId)
            : base(senderPlayerId)
        {
            guid = inGuid;
            timeStamp = inTimeStamp;
            handId = inHandId;
        }
    }
}
