/*
 * Carries one webview id; the constructor's webViewId argument fills the webviewId field.
 */
namespace VRMeeting.Events.WebView
{
    public class GetWebViewMaterialEvent
    {
        public readonly string webviewId = "";

        public GetWebViewMaterialEvent(string webViewId)
        {
            webviewId = webViewId;
        }
    }
}
