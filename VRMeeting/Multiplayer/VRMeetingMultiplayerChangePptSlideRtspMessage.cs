/*
 * Names a presentation file by fileId and underFolder, together with a url and the slide number
 * pptIndex. All four are copied as given, with no checks, after the base header is filled.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: slide change of a shared RTSP presentation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerChangePptSlideRtspMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        public string url;
        public int pptIndex;

        public VRMeetingMultiplayerChangePptSlideRtspMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, string url, int pptIndex) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.url = url;
            this.pptIndex = pptIndex;
        }
    }
}
