/*
 * Carries one user id; the empty-string initializer is always replaced by the constructor
 * argument.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeRetrievePinStatusEvent
    {
        public readonly string userId = "";

        public ViewerModeRetrievePinStatusEvent(string userId)
        {
            this.userId = userId;
        }
    }
}
