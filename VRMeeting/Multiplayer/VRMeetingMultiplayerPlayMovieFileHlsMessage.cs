/*
 * Asks room members to play an HLS movie, naming the file, its folder, a playlist path and a URL.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play an HLS movie.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayMovieFileHlsMessage : VRMeetingMultiplayerBaseMessage
    {
        public string filename;
        public string underFolder;
        public string hlsFilePath;
        /// <summary>
        /// Both hlsFilePath and url are carried, and nothing checks that either one is set. Any
        /// argument passed as null arrives as null.
        /// </summary>
        public string url;

        public VRMeetingMultiplayerPlayMovieFileHlsMessage(string senderPlayerId, int serialNum, string filename, string underFolder, string hlsFilePath, string url) : base(senderPlayerId, serialNum)
        {
            this.filename = filename;
            this.underFolder = underFolder;
            this.hlsFilePath = hlsFilePath;
            this.url = url;
        }
    }
}
