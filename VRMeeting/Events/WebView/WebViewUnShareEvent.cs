/*
 * Carries only the webview id, overwriting its empty-string default at construction.
 */
namespace VRMeeting.Events.WebView
{
    public class WebViewUnShareEvent
    {
        public readonly string webviewId = "";

        public WebViewUnShareEvent(string webviewId)
        {
            this.webviewId = webviewId;
        }
    }
}
