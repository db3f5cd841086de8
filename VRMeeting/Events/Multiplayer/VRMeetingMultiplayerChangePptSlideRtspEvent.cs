/*
 * Carries a file ID, its folder, an RTSP URL and a page index for a slide change, all fixed at
 * construction.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerChangePptSlideRtspEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly string underFolder;
        public readonly string rtspUrl;
        public readonly int pageIndex;

        public VRMeetingMultiplayerChangePptSlideRtspEvent(string senderPlayerId, string fileId, string underFolder, string url, int pageIndex) : base(senderPlayerId)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            // The url parameter, which comes after underFolder in the list, is stored as rtspUrl.
            this.rtspUrl = url;
            this.pageIndex = pageIndex;
        }
    }
}
