/*
 * No data is carried; an instance is only a typed signal.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeRetrieveOfficeRequestJoinMenuEvent
    {
        public ViewerModeRetrieveOfficeRequestJoinMenuEvent()
        {
        }
    }
}
