/*
 * Asks room members to show a picture, named by file id and folder, with two string arrays for
 * area keys and URLs.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: show a picture.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayPictureFileMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        /// <summary>
        /// Both arrays are stored by reference, not copied, and their lengths are not compared. A
        /// mismatch or a null reaches receivers unchanged.
        /// </summary>
        public string[] areaKeys;
        public string[] urls;

        public VRMeetingMultiplayerPlayPictureFileMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, string[] areaKeys, string[] urls) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.areaKeys = areaKeys;
            this.urls = urls;
        }
    }
}
