/*
 * No data beyond the sender id and serial number; the message type alone signals that room data is
 * to be cleared.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host clears the room data.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlClearRoomDataMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerHostControlClearRoomDataMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
