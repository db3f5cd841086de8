/*
 * Pairs a webview id with the Unity Material to share; the constructor's webViewId argument fills
 * webviewId.
 */
using UnityEngine;

namespace VRMeeting.Events.WebView
{
    public class WebViewMaterialUpdatedEvent
    {
        public readonly string webviewId = "";
        public readonly Material shareMaterial;

        public WebViewMaterialUpdatedEvent(string webViewId, Material shareMaterial)
        {
            webviewId = webViewId;
            this.shareMaterial = shareMaterial;
        }
    }
}
