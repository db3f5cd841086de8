/*
 * No members besides an empty constructor, so it carries no data.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeAvatarMoveEvent
    {
        public ViewerModeAvatarMoveEvent()
        {
        }
    }
}
