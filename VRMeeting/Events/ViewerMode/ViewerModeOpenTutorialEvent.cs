/*
 * Nothing is stored; the message type itself is the signal.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeOpenTutorialEvent
    {
        public ViewerModeOpenTutorialEvent()
        {
        }
    }
}
