/*
 * Carries a color as an integer index rather than as a color value; no bounds are checked on the
 * index here.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerChangeLaserPenColorEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int colorIndex;
        public VRMeetingMultiplayerChangeLaserPenColorEvent(string senderPlayerId, int colorIndex) : base(senderPlayerId)
        {
            this.colorIndex = colorIndex;
        }
    }
}
