/*
 * Starts an HLS movie on one numbered screen with its full state. It carries the file, folder,
 * path and URL of the play message without an index, plus a play flag, a volume and two long
 * times.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play an HLS movie on a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayMovieFileHlsWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public string filename;
        public string underFolder;
        public string hlsFilePath;
        public string url;
        public int screenIndex;
        /// <summary>
        /// isPlay, movieStartTime and currentTime repeat the fields of the screen play or pause
        /// message, and volume repeats the screen volume message. Both kinds therefore describe a
        /// screen's state with the same names.
        /// </summary>
        public bool isPlay;
        public int volume;
        public long movieStartTime;
        public long currentTime;

        public VRMeetingMultiplayerPlayMovieFileHlsWithScreenIndexMessage(string senderPlayerId, int serialNum, string filename, string underFolder, string hlsFilePath, string url, int screenIndex, bool isPlay, int volume, long movieStartTime, long currentTime) : base(senderPlayerId, serialNum)
        {
            this.filename = filename;
            this.underFolder = underFolder;
            this.hlsFilePath = hlsFilePath;
            this.url = url;
            this.screenIndex = screenIndex;
            this.isPlay = isPlay;
            this.volume = volume;
            this.movieStartTime = movieStartTime;
            this.currentTime = currentTime;
        }
    }
}
