/*
 * Carries nothing; receivers distinguish it only by its type.
 */
namespace VRMeeting.Events.WebRequest
{
    public class WebRequestGetRemainingTimeErrorEvent
    {
        public WebRequestGetRemainingTimeErrorEvent()
        {
        }
    }
}
