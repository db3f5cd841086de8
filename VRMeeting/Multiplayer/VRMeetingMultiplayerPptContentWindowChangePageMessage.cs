/*
 * Sets the page shown in the presentation content window named by guid. It has the same two fields
 * as the PDF page message, so only the type tells them apart.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: page of a presentation content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPptContentWindowChangePageMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public int page;

        public VRMeetingMultiplayerPptContentWindowChangePageMessage(string senderPlayerId, int serialNum, string guid, int page) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.page = page;
        }
    }
}
