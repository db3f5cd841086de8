/*
 * Asks for control of the content window named by guid. requesterId is stored apart from the
 * sender id passed to the base, so the two may differ.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: request to control a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSRequestControlContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public string requesterId;

        public VRMeetingMultiplayerPDSRequestControlContentWindowMessage(string senderPlayerId, int serialNum, string guid, string requesterId) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.requesterId = requesterId;
        }
    }
}
