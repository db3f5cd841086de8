/*
 * Carries an untyped payload, so listeners must cast data to whatever the sender put in.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The web service closed the open file; data is what the sender adds (none for now).
    /// </summary>
    public class CloseFileCompleteEvent
    {
        /// <summary>
        /// Writable after construction.
        /// </summary>
        public object data;

        public CloseFileCompleteEvent(object data)
        {
            this.data = data;
        }
    }
}
