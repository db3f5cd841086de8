/*
 * Per-user lock: SlaveUserId names the target user and Lock gives the new state, so one message
 * changes only that user's sharing lock. Both values are copied unchanged.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks a user's sharing.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockShareUserMessage : VRMeetingMultiplayerBaseMessage
    {
        public string SlaveUserId;
        public bool Lock;

        public VRMeetingMultiplayerHostControlLockShareUserMessage(string senderPlayerId, int serialNum, string SlaveUserId, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.SlaveUserId = SlaveUserId;
            this.Lock = Lock;
        }
    }
}
