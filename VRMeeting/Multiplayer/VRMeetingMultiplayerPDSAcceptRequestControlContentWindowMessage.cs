/*
 * Accepts a control request for the content window named by guid and names the requester who is
 * accepted. It shares the guid and requesterId fields with the request, cancel and reject
 * messages.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: accept a request to control a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSAcceptRequestControlContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public string requesterId;

        public VRMeetingMultiplayerPDSAcceptRequestControlContentWindowMessage(string senderPlayerId, int serialNum, string guid, string requesterId) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.requesterId = requesterId;
        }
    }
}
