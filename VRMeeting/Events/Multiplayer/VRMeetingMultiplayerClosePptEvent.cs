/*
 * Carries a remote close of a presentation on one screen, naming the screen by index and the file
 * by id, both fixed once the constructor has run.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerClosePptEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIndex;
        public readonly string fileId;

        /// <summary>
        /// Both payload arguments are optional; a caller giving only the sender gets screen index 0
        /// and an empty file id.
        /// </summary>
        public VRMeetingMultiplayerClosePptEvent(string senderPlayerId, int screenIndex = 0, string fileId = "")
            : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
            this.fileId = fileId;
        }
    }
}
