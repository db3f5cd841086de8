/*
 * Field-less message; it conveys nothing beyond its own type.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeRetrievePrivateTalkMenuEvent
    {
        public ViewerModeRetrievePrivateTalkMenuEvent()
        {
        }
    }
}
