/*
 * Empty message type; nothing is passed in or stored on construction.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeAvatarSelectionUiOpenEvent
    {
        public ViewerModeAvatarSelectionUiOpenEvent()
        {
        }
    }
}
