/*
 * Hands over one IRequestToJoinMenuController reference, so a receiver works through the interface
 * rather than a concrete class.
 */
using VRMeeting.Menu.UserRole;

namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeReturnOfficeRequestJoinMenuEvent
    {
        public readonly IRequestToJoinMenuController menuController;

        public ViewerModeReturnOfficeRequestJoinMenuEvent(IRequestToJoinMenuController menuController)
        {
            this.menuController = menuController;
        }
    }
}
