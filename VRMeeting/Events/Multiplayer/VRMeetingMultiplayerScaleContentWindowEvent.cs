/*
 * Carries a content window GUID and three separate float scale factors, one per axis, so
 * non-uniform scaling is possible; zero or negative values pass through unchecked.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerScaleContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly float scaleX;
        public readonly float scaleY;
        public readonly float scaleZ;

        public VRMeetingMultiplayerScaleContentWindowEvent(
            string senderPlayerId,
            string inGuid,
            float inScaleX,
            float inScaleY,
            float inScaleZ)
            : base(senderPlayerId)
        {
            guid = inGuid;
            scaleX = inScaleX;
            scaleY = inScaleY;
            scaleZ = inScaleZ;
        }
    }
}
