/*
 * Locks or unlocks SlaveUserId to a seat without naming which one. The specific seat message
 * instead adds TableIndex and SeatIndex.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks a user to the seat.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockToSeatUserMessage : VRMeetingMultiplayerBaseMessage
    {
        public string SlaveUserId;
        public bool Lock;

        public VRMeetingMultiplayerHostControlLockToSeatUserMessage(string senderPlayerId, int serialNum, string SlaveUserId, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.SlaveUserId = SlaveUserId;
            this.Lock = Lock;
        }
    }
}
