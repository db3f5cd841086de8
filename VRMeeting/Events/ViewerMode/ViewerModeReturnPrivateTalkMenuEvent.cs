/*
 * Hands over one IPrivateTalkMenuController reference, read-only on the message, so receivers use
 * it through the interface.
 */
using VRMeeting.Menu.PrivateTalk;

namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeReturnPrivateTalkMenuEvent
    {
        public readonly IPrivateTalkMenuController menuController;

        public ViewerModeReturnPrivateTalkMenuEvent(IPrivateTalkMenuController menuController)
        {
            this.menuController = menuController;
        }
    }
}
