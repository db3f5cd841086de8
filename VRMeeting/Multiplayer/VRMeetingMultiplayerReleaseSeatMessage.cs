/*
 * Serializable message carrying a seat id and the id of the requesting user. requestUserId is a
 * separate field from the sender id, which goes to the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: a user leaves a seat.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerReleaseSeatMessage : VRMeetingMultiplayerBaseMessage
    {
        public int seatId;
        public string requestUserId;

        public VRMeetingMultiplayerReleaseSeatMessage(string senderPlayerId, int serialNum, int seatId, string requestUserId) : base(senderPlayerId, serialNum)
        {
            this.seatId = seatId;
            this.requestUserId = requestUserId;
        }
    }
}
