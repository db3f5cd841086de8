/*
 * Holds the speech text to save as a note.
 */
namespace VRMeeting.Events.Note
{
    public class SpeechToTextNoteSaveEvent
    {
        public readonly string text;

        public SpeechToTextNoteSaveEvent(string text)
        {
            this.text = text;
        }
    }
}
