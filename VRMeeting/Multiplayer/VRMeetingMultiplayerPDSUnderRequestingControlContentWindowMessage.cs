/*
 * Marks the content window named by guid as having a pending control request. Only the guid is
 * carried beside the base fields, so no requester is named.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: a content window is being requested.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSUnderRequestingControlContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;

        public VRMeetingMultiplayerPDSUnderRequestingControlContentWindowMessage(string senderPlayerId, int serialNum, string guid) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
        }
    }
}
