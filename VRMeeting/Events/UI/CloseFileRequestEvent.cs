/*
 * Carries an untyped object payload that listeners must cast themselves.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// Closing the open file was asked of the web service; data is what the sender adds (none for now).
    /// </summary>
    public class CloseFileRequestEvent
    {
        /// <summary>
        /// Writable, unlike the readonly event fields.
        /// </summary>
        public object data;

        public CloseFileRequestEvent(object data)
        {
            this.data = data;
        }
    }
}
