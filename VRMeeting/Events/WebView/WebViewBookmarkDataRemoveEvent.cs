/*
 * Same shape as the bookmark-add message: one writable WebViewContentHandler.WebViewData field set
 * by the constructor.
 */
using SelteRen;

namespace VRMeeting.Events.WebView
{
    public class WebViewBookmarkDataRemoveEvent
    {
        public WebViewContentHandler.WebViewData Data;

        public WebViewBookmarkDataRemoveEvent(WebViewContentHandler.WebViewData data)
        {
            Data = data;
        }
    }
}
