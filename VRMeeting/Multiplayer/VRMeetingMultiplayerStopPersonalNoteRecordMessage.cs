/*
 * Serializable message with no payload of its own; only the sender id and serial number handed to
 * the base message travel with it.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: stop recording the personal note.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStopPersonalNoteRecordMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerStopPersonalNoteRecordMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
