/*
 * Describes a webview's state with an enabled flag, id, Unity Transform and url, all read-only
 * once the constructor runs.
 */
using UnityEngine;

namespace VRMeeting.Events.WebView
{
    public class WebViewActiveEvent
    {
        /// <summary>
        /// Both initializers are overwritten, since the constructor sets every field.
        /// </summary>
        public readonly bool isEnabled = true;
        public readonly string webviewId = "";
        public readonly Transform webViewTransform;
        public readonly string url;

        public WebViewActiveEvent(bool isEnabled, string webviewId, Transform webViewTransform, string url)
        {
            this.isEnabled = isEnabled;
            this.webviewId = webviewId;
            this.webViewTransform = webViewTransform;
            this.url = url;
        }
    }
}
