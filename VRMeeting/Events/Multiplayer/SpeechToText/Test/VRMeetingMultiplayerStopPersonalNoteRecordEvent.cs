/*
 * Holds just the readonly sender id, set by the constructor without checks; it does not derive
 * from VRMeetingMultiplayerBaseEvent.
 */
namespace VRMeeting.Events.Multiplayer.SpeechToText.Test
{
    /// <summary>
    /// A player asked to stop recording the personal note.
    /// </summary>
    public class VRMeetingMultiplayerStopPersonalNoteRecordEvent
    {
        public readonly string senderPlayerId;

        public VRMeetingMultiplayerStopPersonalNoteRecordEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}
