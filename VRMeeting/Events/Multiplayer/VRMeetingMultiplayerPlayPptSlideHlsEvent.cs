/*
 * Carries a screen index and a file ID; unlike the HLS slide-change event it holds no URL or page,
 * only which file goes on which screen.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPlayPptSlideHlsEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIndex;
        public readonly string fileId;

        public VRMeetingMultiplayerPlayPptSlideHlsEvent(string senderPlayerId, int screenIndex, string fileId) : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
            this.fileId = fileId;
        }
    }
}
