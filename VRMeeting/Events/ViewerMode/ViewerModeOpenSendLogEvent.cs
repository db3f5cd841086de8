/*
 * Empty marker message with no fields and a do-nothing constructor.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeOpenSendLogEvent
    {
        public ViewerModeOpenSendLogEvent()
        {
        }
    }
}
