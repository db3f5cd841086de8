/*
 * Carries one read-only url string, stored as passed in.
 */
namespace VRMeeting.Events.WebView
{
    public class UrlTextboxClickedEvent
    {
        public readonly string url;

        public UrlTextboxClickedEvent(string url)
        {
            this.url = url;
        }
    }
}
