/*
 * Wraps one WebViewContentHandler.WebViewData in a public field that stays writable after
 * construction.
 */
using SelteRen;

namespace VRMeeting.Events.WebView
{
    public class WebViewBookmarkDataAddEvent
    {
        public WebViewContentHandler.WebViewData Data;

        public WebViewBookmarkDataAddEvent(WebViewContentHandler.WebViewData data)
        {
            Data = data;
        }
    }
}
