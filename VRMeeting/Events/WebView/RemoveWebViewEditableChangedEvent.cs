/*
 * Mirrors the add-editable message: a webview id plus a UnityAction that takes a string and two
 * bools, both read-only.
 */
namespace VRMeeting.Events.WebView
{
    public class RemoveWebViewEditableChangedEvent
    {
        public readonly string webviewId = "";
        public readonly UnityEngine.Events.UnityAction<string, bool, bool> editiableEvent;

        public RemoveWebViewEditableChangedEvent(string webviewId, UnityEngine.Events.UnityAction<string, bool, bool> editiableEvent)
        {
            this.webviewId = webviewId;
            this.editiableEvent = editiableEvent;
        }
    }
}
