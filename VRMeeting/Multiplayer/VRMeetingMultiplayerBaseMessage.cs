/*
 * Serializable header that every room message shares. Each derived message passes the sender id
 * and serial number through this constructor and adds its own public fields on top.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Base of every VRMeeting room message payload: who sent it and the sender's serial number of the message.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerBaseMessage
    {
        public string senderPlayerId;
        public int serialNum;

        public VRMeetingMultiplayerBaseMessage(string senderPlayerId, int serialNum)
        {
            this.senderPlayerId = senderPlayerId;
            this.serialNum = serialNum;
        }
    }
}
