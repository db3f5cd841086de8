/*
 * Carries a file ID, its folder and an RTSP URL for starting a slide stream; the constructor's url
 * parameter is stored as rtspUrl, and no page index is included.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPlayPptSlideRtspEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly string underFolder;
        public readonly string rtspUrl;

        public VRMeetingMultiplayerPlayPptSlideRtspEvent(string senderPlayerId, string fileId,string underFolder, string url) : base(senderPlayerId)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.rtspUrl = url;
        }
    }
}
