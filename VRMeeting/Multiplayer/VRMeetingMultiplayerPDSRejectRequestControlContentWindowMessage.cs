/*
 * Turns down a control request for the content window named by guid, naming the refused requester
 * and a free-text reason.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: reject a request to control a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSRejectRequestControlContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public string requesterId;
        /// <summary>
        /// reason has no fixed set of values. The constructor stores whatever it is given, null and
        /// empty included.
        /// </summary>
        public string reason;

        public VRMeetingMultiplayerPDSRejectRequestControlContentWindowMessage(string senderPlayerId, int serialNum, string guid, string requesterId, string reason) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.requesterId = requesterId;
            this.reason = reason;
        }
    }
}
