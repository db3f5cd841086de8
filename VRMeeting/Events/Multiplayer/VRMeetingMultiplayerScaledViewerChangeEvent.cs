/*
 * Carries a move offset on x and y and a scale value for a scaled viewer; unlike most events here,
 * its fields are public and writable after construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerScaledViewerChangeEvent : VRMeetingMultiplayerBaseEvent
    {
        public float MoveX;
        public float MoveY;
        public float Scale;

        public VRMeetingMultiplayerScaledViewerChangeEvent(
            string senderPlayerId, float inMoveX, float inMoveY, float inScale) : base(senderPlayerId)
        {
            MoveX = inMoveX;
            MoveY = inMoveY;
            Scale = inScale;
        }
    }
}
