/*
 * Carries an untyped payload, so listeners cast data to the type the sender used.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The web service could not close the open file; data is what the sender adds (none for now).
    /// </summary>
    public class CloseFileRequestErrorEvent
    {
        /// <summary>
        /// Left public and writable.
        /// </summary>
        public object data;

        public CloseFileRequestErrorEvent(object data)
        {
            this.data = data;
        }
    }
}
