/*
 * Has no fields, so each instance is an identical typed signal.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeAvatarStandEvent
    {
        public ViewerModeAvatarStandEvent()
        {
        }
    }
}
