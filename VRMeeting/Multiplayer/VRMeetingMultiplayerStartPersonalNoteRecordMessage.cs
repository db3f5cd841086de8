/*
 * Serializable message with no payload of its own; only the sender id and serial number handed to
 * the base message travel with it.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: start recording a personal note.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartPersonalNoteRecordMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerStartPersonalNoteRecordMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
