/*
 * Render texture sized to a web view. While initialised, it is refreshed every frame by copying
 * the web view's texture into it.
 */
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// The render texture of a web view whose page is streamed to the room: the web view's texture is copied into it.
    /// </summary>
    public class WebViewSyncImageRenderTexture : SyncImageRenderTexture
    {
        private SelteRen.WebView webView;

        public void SetWebView(SelteRen.WebView webView)
        {
            this.webView = webView;
            // With no web view, or a zero width or height, the previous render texture is kept.
            if (webView != null && webView.Width > 0 && webView.Height > 0)
            {
                _renderTex = new RenderTexture(webView.Width, webView.Height, 0, RenderTextureFormat.ARGB32);
            }
        }

        void Update()
        {
            if (!isInited || webView == null || _renderTex == null)
            {
                return;
            }
            Texture texture = webView.GetTexture();
            if (texture != null)
            {
                // Blit scales the source to the render texture's own size.
                Graphics.Blit(texture, _renderTex);
            }
        }
    }
}
