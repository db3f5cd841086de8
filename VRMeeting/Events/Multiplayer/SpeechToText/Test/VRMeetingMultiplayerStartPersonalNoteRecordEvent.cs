/*
 * Keeps its own senderPlayerId instead of deriving from VRMeetingMultiplayerBaseEvent, and carries
 * nothing else; the id is stored unchecked.
 */
namespace VRMeeting.Events.Multiplayer.SpeechToText.Test
{
    /// <summary>
    /// A player asked to start recording a personal note.
    /// </summary>
    public class VRMeetingMultiplayerStartPersonalNoteRecordEvent
    {
        public readonly string senderPlayerId;

        public VRMeetingMultiplayerStartPersonalNoteRecordEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}
