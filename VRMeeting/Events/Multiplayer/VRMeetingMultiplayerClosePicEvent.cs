/*
 * Carries a file ID and a screen index for closing a picture.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerClosePicEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly int screenIndex;

        /// <summary>
        /// Omitting screenIndex yields 0, so callers passing only a file ID target screen index 0.
        /// </summary>
        public VRMeetingMultiplayerClosePicEvent(string senderPlayerId, string fileId, int screenIndex = 0) : base(senderPlayerId)
        {
            this.fileId = fileId;
            this.screenIndex = screenIndex;
        }
    }
}
