/*
 * One readonly flag, set by the constructor, is the whole message.
 */
namespace VRMeeting.Events.UI
{
    // Close (unshare) the model of the open model context menu; immediatelyRequest: tell the server at once.
    public class CloseModelCommandEvent
    {
        /// <summary>
        /// False means the server is not told at once.
        /// </summary>
        public readonly bool immediatelyRequest;

        public CloseModelCommandEvent(bool immediatelyRequest)
        {
            this.immediatelyRequest = immediatelyRequest;
        }
    }
}
