/*
 * Carries one message string for listeners to show after a failed open.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// Opening a file (pdf, picture, slides, movie) failed; msg is the message to show, empty for none.
    /// </summary>
    public class FileRequestErrorEvent
    {
        /// <summary>
        /// Writable public field, not readonly.
        /// </summary>
        public string msg;

        public FileRequestErrorEvent(string msg)
        {
            this.msg = msg;
        }
    }
}
