/*
 * Tracks which web view is active across all instances, and shows, hides and routes clicks for
 * this object's web view. Show sets IsShown and tells the child engine to show or hide. When shown
 * with actions, it makes this web view the active one. When hiding, it clears the active one only
 * if this view holds it. Click does nothing while colliders are off. Otherwise it activates this
 * view, passes on the position and raises webViewClicked. The collider setters reach every child
 * collider, including inactive ones.
 */
using System;
using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// The component on a web view that shows the page (and its pointer and scroll actions) or hides it, driving the
    /// browser engine under the web view. The web view last shown or clicked is the active one (the keyboard types
    /// into it); a click on the page is reported. The page's collider takes pointer hits while it is on.
    /// </summary>
    public class WebViewActionsController : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance and null when no view is active; SetActiveWebView writes it
        /// directly, skipping the rules Show and Click follow.
        /// </summary>
        private static WebView activeWebView;

        public static WebView ActiveWebView
        {
            get { return activeWebView; }
        }

        public static void SetActiveWebView(WebView webView)
        {
            activeWebView = webView;
        }

        public event EventHandler webViewClicked;

        public bool IsShown { get; private set; }
        /// <summary>
        /// Starts true so a new page takes clicks before SetColliderOn is ever called.
        /// </summary>
        public bool IsColliderOn { get; private set; } = true;
        public bool IsCurveScreen { get; private set; }

        public void Show(bool bShow, bool withActions)
        {
            IsShown = bShow;
            IWebView engine = GetComponentInChildren<IWebView>(true);
            if (engine != null)
            {
                engine.Show(bShow);
            }
            WebView webView = GetComponent<WebView>();
            // Showing without actions leaves the current active view in place.
            if (bShow && withActions && webView != null)
            {
                activeWebView = webView;
            }
            else if (!bShow && activeWebView == webView)
            {
                activeWebView = null;
            }
        }

        /// <summary>
        /// The pointer clicked the page at pos (page pixels): the page gets the click and its web view becomes active.
        /// </summary>
        public void Click(Vector2 pos)
        {
            if (!IsColliderOn)
            {
                return;
            }
            WebView webView = GetComponent<WebView>();
            if (webView != null)
            {
                activeWebView = webView;
                webView.Click(pos);
            }
            // Raised even when no WebView component is found, so listeners hear every accepted
            // click.
            webViewClicked?.Invoke(this, EventArgs.Empty);
        }

        public void SetColliderOn(bool isOn)
        {
            IsColliderOn = isOn;
            // Passing true includes inactive children, so their colliders also match IsColliderOn
            // when they are later activated.
            foreach (Collider collider in GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = isOn;
            }
        }

        public void SetColliderLayer(int layer)
        {
            foreach (Collider collider in GetComponentsInChildren<Collider>(true))
            {
                collider.gameObject.layer = layer;
            }
        }

        public void SetIsCurveScreen(bool isCurve)
        {
            IsCurveScreen = isCurve;
        }
    }
}
