/*
 * Pairs a SelteRen.WebView with a flag that is true when the window was created and false
 * otherwise.
 */
using SelteRen;

namespace VRMeeting.Events.WebView
{
    public class WebViewWindowStatusEvent
    {
        public readonly bool isCreate;
        public readonly SelteRen.WebView webView;

        public WebViewWindowStatusEvent(bool isCreate, SelteRen.WebView webView)
        {
            this.isCreate = isCreate;
            this.webView = webView;
        }
    }
}
