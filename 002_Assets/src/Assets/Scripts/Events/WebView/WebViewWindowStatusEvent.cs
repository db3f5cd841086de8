using SelteRen;

namespace VRMeeting.Events.WebView
{
    public class WebViewWindowStatusEvent
    {
        public readonly bool isCreate;
        public readonly WebView webView;

        public WebViewWindowStatusEvent(bool isCreate, WebView webView)
        {
            this.isCreate = isCreate;
            this.webView = webView;
        }
    }
}
