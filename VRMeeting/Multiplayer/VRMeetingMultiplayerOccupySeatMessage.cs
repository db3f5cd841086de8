/*
 * Announces that the seat with the given integer id is taken for the user in requestUserId.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: a user takes a seat.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerOccupySeatMessage : VRMeetingMultiplayerBaseMessage
    {
        public int seatId;
        /// <summary>
        /// requestUserId is stored apart from the senderPlayerId passed to the base, so the claimed
        /// user need not be the sender.
        /// </summary>
        public string requestUserId;

        public VRMeetingMultiplayerOccupySeatMessage(string senderPlayerId, int serialNum, int seatId, string requestUserId) : base(senderPlayerId, serialNum)
        {
            this.seatId = seatId;
            this.requestUserId = requestUserId;
        }
    }
}
