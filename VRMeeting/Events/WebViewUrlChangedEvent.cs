/*
 * Carries one url; the empty default never survives construction.
 */
namespace VRMeeting.Events
{
    public class WebViewUrlChangedEvent
    {
        public readonly string url = "";

        public WebViewUrlChangedEvent(string url)
        {
            this.url = url;
        }
    }
}
