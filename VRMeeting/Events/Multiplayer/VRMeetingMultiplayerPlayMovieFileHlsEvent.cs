/*
 * Carries in one event a movie's file name, folder, HLS file path and URL, the target screen
 * index, a pause-for-monitor flag and the playback state: play flag, volume, current time and
 * start time. All values are fixed at construction.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPlayMovieFileHlsEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string filename;
        public readonly string underFolder;
        public readonly string hlsUrl;
        public readonly string hlsFilePath;
        public readonly bool pauseForMonitor;
        public readonly int screenIndex;
        public readonly int volume;
        public readonly bool isPlay;
        public readonly long currentTime;
        public readonly long movieStartTime;

        /// <summary>
        /// screenIndex comes before senderPlayerId in the parameter list, unlike most events here,
        /// so callers passing arguments by position must mind the order.
        /// </summary>
        public VRMeetingMultiplayerPlayMovieFileHlsEvent(
            int screenIndex,
            string senderPlayerId,
            string inFilename,
            string inUnderFolder,
            string inHlsFilePath,
            string inHlsUrl, 
            bool inPauseForMonitor, 
            bool isPlay, 
            int volume, 
            long currentTime, 
            long movieStartTime)
            : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
            this.filename = inFilename;
            // The HLS file path and URL are separate inputs; the path is not derived from the URL
            // here.
            this.hlsFilePath = inHlsFilePath;
            this.hlsUrl = inHlsUrl;
            this.underFolder = inUnderFolder;
            this.pauseForMonitor = inPauseForMonitor;
            this.isPlay = isPlay;
            this.volume = volume;
            this.currentTime = currentTime;
            this.movieStartTime = movieStartTime;
        }
    }
}
