/*
 * Asks room members to play RTSP slides from a URL, naming the file by id and folder. Its fields
 * match the RTSP movie message, so only the message type tells the two apart.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play RTSP slides.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayPptSlideRtspMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        public string url;

        public VRMeetingMultiplayerPlayPptSlideRtspMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, string url) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.url = url;
        }
    }
}
