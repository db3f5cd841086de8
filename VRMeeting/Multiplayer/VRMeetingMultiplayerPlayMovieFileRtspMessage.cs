/*
 * Asks room members to play an RTSP movie from the given URL. Unlike the HLS play message, it
 * names the file by fileId and has no path field.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play an RTSP movie.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayMovieFileRtspMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        public string url;

        public VRMeetingMultiplayerPlayMovieFileRtspMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, string url) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.url = url;
        }
    }
}
