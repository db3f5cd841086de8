/*
 * No fields; the message is only a typed signal.
 */
namespace VRMeeting.Events
{
    public class WebViewSharedBySelfEvent
    {
        public WebViewSharedBySelfEvent()
        {
        }
    }
}
