/*
 * Carries nothing; only the type distinguishes it from other messages.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeAvatarTeleportEvent
    {
        public ViewerModeAvatarTeleportEvent()
        {
        }
    }
}
