/*
 * Carries a user id, a pinned flag and a pin-button interactable flag; the constructor sets all
 * three, overriding the field initializers.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeReturnPinStatusEvent
    {
        public readonly string userId = "";
        public readonly bool isPinned = false;
        public readonly bool isPinButtonInteractable = true;

        public ViewerModeReturnPinStatusEvent(string userId, bool isPinned, bool isPinButtonInteractable)
        {
            this.userId = userId;
            this.isPinned = isPinned;
            this.isPinButtonInteractable = isPinButtonInteractable;
        }
    }
}
