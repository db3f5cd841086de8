/*
 * Pairs the content window guid with a long timeStamp, the same layout as the annotation delete
 * message. The constructor only copies both after the common header.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: delete a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerDeleteContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public long timeStamp;

        public VRMeetingMultiplayerDeleteContentWindowMessage(string senderPlayerId, int serialNum, string guid, long timeStamp) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.timeStamp = timeStamp;
        }
    }
}
