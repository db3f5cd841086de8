/*
 * Targets one user through SlaveUserId and sets or clears that user's teleport lock through Lock.
 * Both fields are copied unchanged after the base header.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks a user's teleport.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockTeleportUserMessage : VRMeetingMultiplayerBaseMessage
    {
        public string SlaveUserId;
        public bool Lock;

        public VRMeetingMultiplayerHostControlLockTeleportUserMessage(string senderPlayerId, int serialNum, string SlaveUserId, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.SlaveUserId = SlaveUserId;
            this.Lock = Lock;
        }
    }
}
