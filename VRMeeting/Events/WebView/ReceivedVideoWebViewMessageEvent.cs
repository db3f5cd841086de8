/*
 * Data-free message; nothing is passed to it or kept by it.
 */
namespace VRMeeting.Events.WebView
{
    public class ReceivedVideoWebViewMessageEvent
    {
        public ReceivedVideoWebViewMessageEvent()
        {
        }
    }
}
