/*
 * Pairs a webview id with a UnityAction that takes a string and two bools; the constructor
 * argument replaces the empty-string id default.
 */
namespace VRMeeting.Events.WebView
{
    public class AddWebViewEditableChangedEvent
    {
        public readonly string webviewId = "";
        public readonly UnityEngine.Events.UnityAction<string, bool, bool> editiableEvent;

        public AddWebViewEditableChangedEvent(string webviewId, UnityEngine.Events.UnityAction<string, bool, bool> editiableEvent)
        {
            this.webviewId = webviewId;
            this.editiableEvent = editiableEvent;
        }
    }
}
