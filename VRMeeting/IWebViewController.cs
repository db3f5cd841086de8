/*
 * Keeps one static registry from string id to holder component, so any code can reach a web view
 * by id. It can also raise the web view's shared material to a fixed render queue. Init
 * re-registers a holder: it drops the holder's old id only while that entry still points to this
 * holder, then stores the new id and web view. Only Init removes entries, so the lookup also tests
 * for holders that Unity has already destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The base of the app's web view holders: the SelteRen web view it holds, and drawing that web view in front of
    /// the menus around it.
    /// </summary>
    public class IWebViewController : MonoBehaviour
    {
        /// <summary>
        /// 3100 is past Unity's Transparent queue (3000), so this material draws after the usual
        /// transparent geometry.
        /// </summary>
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
            // webView must already be set. A null material leaves the render queue unchanged.
            Material material = webView.GetShareMaterial();
            if (material != null)
            {
                material.renderQueue = WebViewRenderQueue;
            }
        }

        /// <summary>
        /// Static, so one map is shared by every holder and outlives any single holder.
        /// </summary>
        private static readonly Dictionary<string, IWebViewController> controllers = new Dictionary<string, IWebViewController>();

        /// <summary>
        /// The holder registered under the id (the id a window or the shared web view gave in Init), or null.
        /// </summary>
        public static IWebViewController GetWebViewControllerById(string inId)
        {
            IWebViewController controller;
            // The null test comes first because TryGetValue throws on a null key. controller !=
            // null uses Unity's destroyed-object check, so a destroyed holder that is still in the
            // map gives null.
            if (inId != null && controllers.TryGetValue(inId, out controller) && controller != null)
            {
                return controller;
            }
            return null;
        }

        /// <summary>
        /// Holds the web view under the id (found again by GetWebViewControllerById).
        /// </summary>
        public void Init(string inId, SelteRen.WebView inWebView)
        {
            // The entry is removed only if it still points at this holder. Re-initializing under a
            // new id therefore never unregisters another holder that has since taken the old id.
            if (!string.IsNullOrEmpty(id) && controllers.ContainsKey(id) && controllers[id] == this)
            {
                controllers.Remove(id);
            }
            id = inId;
            webView = inWebView;
            // A null or empty id leaves the holder unregistered. A later holder with the same id
            // replaces the earlier one in the map.
            if (!string.IsNullOrEmpty(id))
            {
                controllers[id] = this;
            }
        }
    }
}
