/*
 * Holds no data; the type alone closes the screen capture note.
 */
namespace VRMeeting.Events.Note
{
    public class ScreenCaptureNoteCloseEvent
    {
        public ScreenCaptureNoteCloseEvent()
        {
        }
    }
}
