/*
 * Empty marker message; no bookmark data travels with it.
 */
namespace VRMeeting.Events.WebView
{
    public class WebViewBookmarkDataReadyEvent
    {
        public WebViewBookmarkDataReadyEvent()
        {
        }
    }
}
