/*
 * Carries a webview id, url, content provider string and live flag; the constructor sets all four
 * and replaces the empty-string defaults, so null arguments stay null.
 */
namespace VRMeeting.Events.WebView
{
    public class WebViewShareEvent
    {
        public readonly string webviewId = "";
        public readonly string url = "";
        public readonly string contentProvider = "";
        public readonly bool isLive;

        public WebViewShareEvent(string webviewId, string url, string contentProvider, bool isLive)
        {
            this.webviewId = webviewId;
            this.url = url;
            this.contentProvider = contentProvider;
            this.isLive = isLive;
        }
    }
}
