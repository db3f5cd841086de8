/*
 * No fields and no logic; the type is the message.
 */
namespace VRMeeting.Events.WebRequest
{
    public class WebRequestTimeoutErrorEvent
    {
        public WebRequestTimeoutErrorEvent()
        {
        }
    }
}
