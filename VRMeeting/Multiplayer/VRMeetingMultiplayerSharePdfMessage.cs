/*
 * Serializable message describing a shared PDF: file name, folder, blob URL, page index, a move
 * offset on X and Y, and a scale. All seven fields are public and set once by the constructor; the
 * sender id and serial number go to the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: share a PDF.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerSharePdfMessage : VRMeetingMultiplayerBaseMessage
    {
        public string filename;
        public string underFolder;
        public int pageIndex;
        public float moveX;
        public float moveY;
        public float scale;
        public string blobUrl;

        public VRMeetingMultiplayerSharePdfMessage(string senderPlayerId, int serialNum, string filename, string underFolder, int pageIndex, float moveX, float moveY, float scale, string blobUrl) : base(senderPlayerId, serialNum)
        {
            this.filename = filename;
            this.underFolder = underFolder;
            this.pageIndex = pageIndex;
            this.moveX = moveX;
            this.moveY = moveY;
            this.scale = scale;
            this.blobUrl = blobUrl;
        }
    }
}
