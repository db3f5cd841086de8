/*
 * Gives up control of the content window named by guid.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: withdraw the control of a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSUnRequestControlContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        /// <summary>
        /// The field is named unRequesterId, not requesterId as in the other control messages, so
        /// code that reads these messages by field name must use this spelling.
        /// </summary>
        public string unRequesterId;

        public VRMeetingMultiplayerPDSUnRequestControlContentWindowMessage(string senderPlayerId, int serialNum, string guid, string unRequesterId) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.unRequesterId = unRequesterId;
        }
    }
}
