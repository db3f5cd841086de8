/*
 * Empty message type with no details stored in it.
 */
namespace VRMeeting.Events.WebRequest
{
    public class WebRequestGenericErrorEvent
    {
        public WebRequestGenericErrorEvent()
        {
        }
    }
}
