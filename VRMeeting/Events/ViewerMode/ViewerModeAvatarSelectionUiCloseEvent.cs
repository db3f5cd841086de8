/*
 * Data-free message; its type is the entire content it delivers.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeAvatarSelectionUiCloseEvent
    {
        public ViewerModeAvatarSelectionUiCloseEvent()
        {
        }
    }
}
