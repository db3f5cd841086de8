/*
 * Carries one read-only visibility flag with no default; callers must always pass it.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeRotationIconVisibleEvent
    {
        public readonly bool isVisible;

        public ViewerModeRotationIconVisibleEvent(bool isVisible)
        {
            this.isVisible = isVisible;
        }
    }
}
