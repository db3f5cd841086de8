/*
 * Seat lock for SlaveUserId that names the seat by TableIndex and SeatIndex. There is no Lock flag
 * in this message, and neither index is range-checked here, so any int, negative included, is
 * carried as given.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks a user to a given seat.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockToSpecificSeatUserMessage : VRMeetingMultiplayerBaseMessage
    {
        public string SlaveUserId;
        public int TableIndex;
        public int SeatIndex;

        public VRMeetingMultiplayerHostControlLockToSpecificSeatUserMessage(string senderPlayerId, int serialNum, string SlaveUserId, int TableIndex, int SeatIndex) : base(senderPlayerId, serialNum)
        {
            this.SlaveUserId = SlaveUserId;
            this.TableIndex = TableIndex;
            this.SeatIndex = SeatIndex;
        }
    }
}
