/*
 * Pairs a webview id with a text string, both read-only and set by the constructor.
 */
namespace VRMeeting.Events.WebView
{
    public class WebViewTypeTextEvent
    {
        public readonly string webviewId = "";
        public readonly string text = "";

        public WebViewTypeTextEvent(string webviewId, string text)
        {
            this.webviewId = webviewId;
            this.text = text;
        }
    }
}
