/*
 * Carries a webview owner's id and name as two read-only strings; the empty-string defaults are
 * always replaced at construction.
 */
namespace VRMeeting.Events.WebView
{
    public class SaveWebViewPresenterStateEvent
    {
        public readonly string webviewOwnerId = "";
        public readonly string webviewOwnerName = "";

        public SaveWebViewPresenterStateEvent(string webviewOwnerId, string webviewOwnerName)
        {
            this.webviewOwnerId = webviewOwnerId;
            this.webviewOwnerName = webviewOwnerName;
        }
    }
}
