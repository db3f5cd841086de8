/*
 * Withdraws an earlier control request for the content window named by guid. It has the same two
 * fields as the request message, so the pair identifies which request ends.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: cancel a request to control a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSCancelRequestControlContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public string requesterId;

        public VRMeetingMultiplayerPDSCancelRequestControlContentWindowMessage(string senderPlayerId, int serialNum, string guid, string requesterId) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.requesterId = requesterId;
        }
    }
}
