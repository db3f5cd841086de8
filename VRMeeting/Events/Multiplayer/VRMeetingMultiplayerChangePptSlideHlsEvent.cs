/*
 * Carries a file ID, an HLS URL and a page index for a slide change, all fixed at construction.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerChangePptSlideHlsEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly string hlsUrl;
        public readonly int pageIndex;
        public VRMeetingMultiplayerChangePptSlideHlsEvent(string senderPlayerId, string fileId, string url, int pageIndex) : base(senderPlayerId)
        {
            this.fileId = fileId;
            // The constructor's url parameter is stored under the name hlsUrl.
            this.hlsUrl = url;
            this.pageIndex = pageIndex;
        }
    }
}
