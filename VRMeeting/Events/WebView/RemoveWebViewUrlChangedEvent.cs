/*
 * Mirrors the add-url message: a read-only webview id plus a UnityAction that takes two strings,
 * both set by the constructor.
 */
namespace VRMeeting.Events.WebView
{
    public class RemoveWebViewUrlChangedEvent
    {
        public readonly string webviewId = "";
        public readonly UnityEngine.Events.UnityAction<string, string> urlChangedEvent;

        public RemoveWebViewUrlChangedEvent(string webviewId, UnityEngine.Events.UnityAction<string, string> urlChangedEvent)
        {
            this.webviewId = webviewId;
            this.urlChangedEvent = urlChangedEvent;
        }
    }
}
