/*
 * Carries a file ID and a screen index for closing a movie.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerCloseMovEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly int screenIdx;

        /// <summary>
        /// Omitting screenIdx yields 0, so callers passing only a file ID target screen index 0.
        /// </summary>
        public VRMeetingMultiplayerCloseMovEvent(string senderPlayerId, string fileId, int screenIdx = 0) 
            : base(senderPlayerId)
        {
            this.fileId = fileId;
            this.screenIdx = screenIdx;
        }
    }
}
