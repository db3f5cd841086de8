/*
 * Shows a picture on one numbered screen. It carries the fields of the picture message without an
 * index, plus screenIndex and a single cdnUrl beside the urls array.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: show a picture on a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayPictureFileWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        public string[] areaKeys;
        public string[] urls;
        public int screenIndex;
        /// <summary>
        /// cdnUrl is one string while urls is an array, and the constructor ties neither to the
        /// other. areaKeys and urls keep the caller's arrays by reference.
        /// </summary>
        public string cdnUrl;

        public VRMeetingMultiplayerPlayPictureFileWithScreenIndexMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, string[] areaKeys, string[] urls, int screenIndex, string cdnUrl) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.areaKeys = areaKeys;
            this.urls = urls;
            this.screenIndex = screenIndex;
            this.cdnUrl = cdnUrl;
        }
    }
}
