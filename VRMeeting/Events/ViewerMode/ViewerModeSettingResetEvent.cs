/*
 * Stateless signal type; all meaning lies in which type is sent.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeSettingResetEvent
    {
        public ViewerModeSettingResetEvent()
        {
        }
    }
}
