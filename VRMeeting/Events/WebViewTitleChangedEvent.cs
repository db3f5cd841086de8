/*
 * Carries one title string; its empty-string default is always overwritten.
 */
namespace VRMeeting.Events
{
    public class WebViewTitleChangedEvent
    {
        public readonly string title = "";

        public WebViewTitleChangedEvent(string title)
        {
            this.title = title;
        }
    }
}
