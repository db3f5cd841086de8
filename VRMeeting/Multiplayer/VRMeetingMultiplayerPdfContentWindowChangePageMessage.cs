/*
 * Sets the page shown in the PDF content window named by guid.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: page of a PDF content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPdfContentWindowChangePageMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        /// <summary>
        /// page is stored unchecked, so a negative or out-of-range value passes through unchanged.
        /// </summary>
        public int page;

        public VRMeetingMultiplayerPdfContentWindowChangePageMessage(string senderPlayerId, int serialNum, string guid, int page) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.page = page;
        }
    }
}
