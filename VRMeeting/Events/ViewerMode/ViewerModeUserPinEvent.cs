/*
 * Pairs a user id with a pinned flag, both read-only and fixed at construction.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeUserPinEvent
    {
        public readonly string userId;
        public readonly bool isPinned;

        public ViewerModeUserPinEvent(string userId, bool isPinned)
        {
            this.userId = userId;
            this.isPinned = isPinned;
        }
    }
}
