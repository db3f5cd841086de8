/*
 * Holds no data; the type alone asks for the current note to be closed.
 */
namespace VRMeeting.Events.Note
{
    public class CloseCurrentNoteEvent
    {
        public CloseCurrentNoteEvent()
        {
        }
    }
}
