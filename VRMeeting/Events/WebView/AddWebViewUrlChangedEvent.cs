/*
 * Pairs a webview id with a UnityAction that takes two strings; both are read-only, and the
 * empty-string id default is always overwritten.
 */
using UnityEngine;

namespace VRMeeting.Events.WebView
{
    public class AddWebViewUrlChangedEvent
    {
        public readonly string webviewId = "";
        public readonly UnityEngine.Events.UnityAction<string, string> urlChangedEvent;

        public AddWebViewUrlChangedEvent(string webviewId, UnityEngine.Events.UnityAction<string, string> urlChangedEvent)
        {
            this.webviewId = webviewId;
            this.urlChangedEvent = urlChangedEvent;
        }
    }
}
