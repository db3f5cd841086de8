/*
 * Shows one slide image, naming the file by id and folder and the slide by pageIndex.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: show a slide image.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayPptSlideImageMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        /// <summary>
        /// pageIndex is stored unchecked, so a negative or too-large index reaches receivers
        /// unchanged. The content window page messages name this field page instead.
        /// </summary>
        public int pageIndex;

        public VRMeetingMultiplayerPlayPptSlideImageMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, int pageIndex) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.pageIndex = pageIndex;
        }
    }
}
