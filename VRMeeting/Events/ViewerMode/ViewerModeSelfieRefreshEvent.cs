/*
 * Empty message type; constructing it stores no values at all.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeSelfieRefreshEvent
    {
        public ViewerModeSelfieRefreshEvent()
        {
        }
    }
}
