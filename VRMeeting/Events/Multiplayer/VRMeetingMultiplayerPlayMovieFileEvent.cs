/*
 * Carries a file ID, a folder and an RTSP URL for starting a movie, all fixed at construction.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPlayMovieFileEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly string rtspUrl;
        public readonly string underFolder;

        public VRMeetingMultiplayerPlayMovieFileEvent(string senderPlayerId, string fileId,string underFolder, string url) : base(senderPlayerId)
        {
            this.fileId = fileId;
            // The url parameter, last in the list, is stored as rtspUrl.
            this.rtspUrl = url;
            this.underFolder = underFolder;
        }
    }
}
