using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The base of the app's web view holders: the SelteRen web view it holds, and drawing that web view in front of
    /// the menus around it.
    /// </summary>
    public class IWebViewController : MonoBehaviour
    {
        private const int WebViewRenderQueue = 3100;

        [SerializeField]
        protected SelteRen.WebView webView;
        protected string id;

        protected virtual void Awake()
        {
        }

        public SelteRen.WebView GetWebView()
        {
            return webView;
        }

        public void UpdateWebViewRenderQueue()
        {
            Material material = webView.GetShareMaterial();
            if (material != null)
            {
                material.renderQueue = WebViewRenderQueue;
            }
        }
    }
}
