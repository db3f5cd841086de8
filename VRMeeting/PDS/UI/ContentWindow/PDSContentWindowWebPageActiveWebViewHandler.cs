/*
 * The window calls AddWebViewTab for the root and for each pop-up, removes pop-ups by instance id,
 * and calls SetActiveWebViewTab to switch between them. The tab list and activeWebView are the
 * only state. The root, given first through SetRootWebView, stands in whenever no live tab has
 * been chosen. Zoom steps and resets use each web view's own zoom and skip views that are not yet
 * initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelteRen;
using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The tabs of a web page window: the root web view and the pop-ups its pages opened. One tab is active (shown and
    /// driven by the window's buttons); the url text shows the active tab's url, and zoom acts on the active tab.
    /// </summary>
    public class PDSContentWindowWebPageActiveWebViewHandler : MonoBehaviour
    {
        /// <summary>
        /// Each ZoomIn or ZoomOut moves the zoom by this amount and then clamps it, so from 1.0
        /// about five ZoomOut presses reach 0.5, where it stops.
        /// </summary>
        public const float ZoomStep = 0.1f;
        public const float MinZoom = 0.5f;
        public const float MaxZoom = 3.0f;

        [SerializeField] private TMPro.TextMeshProUGUI urlText;
        [SerializeField] private GameObject titleBarGo;

        /// <summary>
        /// A public delegate field, not an event: assigning it replaces any earlier handler, and
        /// that is how the window hooks it.
        /// </summary>
        public EventHandler<WebView> OnAcitveTabChanged;

        /// <summary>
        /// Also holds the root once the window adds it; AddWebViewTab keeps out null and
        /// duplicates.
        /// </summary>
        private readonly List<WebView> tabs = new List<WebView>();
        private WebView rootWebView;
        /// <summary>
        /// Null means no explicit choice. A destroyed view also compares equal to null under
        /// Unity's check, so GetActiveWebView then returns rootWebView.
        /// </summary>
        private WebView activeWebView;
        private bool isPublish = false;
        /// <summary>
        /// While true, UpdateUrlText leaves UrlText and the label unchanged, even when it is called
        /// by a delayed update.
        /// </summary>
        private bool isDisableUpdateUrlText = false;
        private Coroutine updateUrlTextCoroutine;

        public string UrlText { get; private set; } = string.Empty;

        public void SetRootWebView(WebView webView)
        {
            rootWebView = webView;
        }

        public WebView GetActiveWebView()
        {
            return activeWebView != null ? activeWebView : rootWebView;
        }

        public WebView GetLastPopupWebView()
        {
            // Walks from the newest tab backwards, so the most recently added pop-up that still
            // exists wins. With none left it returns the root, which may itself be null.
            for (int i = tabs.Count - 1; i >= 0; i--)
            {
                if (tabs[i] != null && tabs[i] != rootWebView)
                {
                    return tabs[i];
                }
            }
            return rootWebView;
        }

        public void AddWebViewTab(WebView webView, bool isShow = true)
        {
            // Adding a view a second time is ignored, so its shown state stays as it was.
            if (webView == null || tabs.Contains(webView))
            {
                return;
            }
            tabs.Add(webView);
            // The window adds pop-ups with isShow false and then shows them through
            // SetActiveWebViewTab.
            webView.Show(isShow);
        }

        public void RemoveWebViewTab(int webViewInstanceId)
        {
            // The removed view is looked up before pruning because its reference is needed
            // afterwards to clear activeWebView. RemoveAll also drops tabs whose objects were
            // destroyed, since those compare equal to null.
            WebView removed = tabs.Find(t => t != null && t.GetInstanceID() == webViewInstanceId);
            tabs.RemoveAll(t => t == null || t.GetInstanceID() == webViewInstanceId);
            if (removed != null && removed == activeWebView)
            {
                activeWebView = null;
            }
        }

        /// <summary>
        /// Shows the tab and hides the others; tells the window when the active tab changed.
        /// </summary>
        public void SetActiveWebViewTab(WebView webView, bool isNotify = true)
        {
            if (webView == null)
            {
                // A null request means the root. If there is no root either, nothing changes and
                // no event is raised.
                webView = rootWebView;
            }
            if (webView == null)
            {
                return;
            }
            // Compared before activeWebView is overwritten. Choosing the tab already shown still
            // refreshes visibility and the url text but raises no change event.
            bool changed = webView != GetActiveWebView();
            activeWebView = webView;
            foreach (WebView tab in tabs)
            {
                if (tab != null)
                {
                    tab.Show(tab == webView);
                }
            }
            UpdateUrlText();
            if (changed && isNotify)
            {
                OnAcitveTabChanged?.Invoke(this, webView);
            }
        }

        public void SetIsPublish(bool isPublish)
        {
            this.isPublish = isPublish;
        }

        public void ShowTitleBar(bool inShow)
        {
            if (titleBarGo != null)
            {
                titleBarGo.SetActive(inShow);
            }
        }

        public void SetDisableUpdateUrlText(bool isDisable)
        {
            isDisableUpdateUrlText = isDisable;
        }

        public void UpdateUrlText()
        {
            if (isDisableUpdateUrlText)
            {
                return;
            }
            WebView webView = GetActiveWebView();
            UrlText = webView != null ? webView.GetNowUrl() : string.Empty;
            if (urlText != null)
            {
                urlText.text = UrlText;
            }
        }

        /// <summary>
        /// Updates the url text again after the page had the time to change its url.
        /// </summary>
        public void UpdateUrlTextByTime(float seconds)
        {
            // Only one delayed update is pending at a time: a new request cancels the older one,
            // so the latest delay wins.
            if (updateUrlTextCoroutine != null)
            {
                StopCoroutine(updateUrlTextCoroutine);
            }
            updateUrlTextCoroutine = StartCoroutine(UpdateUrlTextLater(seconds));
        }

        private IEnumerator UpdateUrlTextLater(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            // Cleared before the update so a later call does not try to stop a coroutine that has
            // already finished.
            updateUrlTextCoroutine = null;
            UpdateUrlText();
        }

        public void ZoomIn()
        {
            ZoomBy(ZoomStep);
        }

        public void ZoomOut()
        {
            ZoomBy(-ZoomStep);
        }

        public void ResetZoom(bool isAllTabs = true)
        {
            if (isAllTabs)
            {
                foreach (WebView tab in tabs)
                {
                    ResetZoomByWebView(tab, true);
                }
            }
            else
            {
                ResetZoomByWebView(GetActiveWebView(), true);
            }
        }

        public void ResetZoomByWebView(WebView webView, bool isForce)
        {
            if (webView == null || !webView.IsInitialized())
            {
                return;
            }
            // isForce skips the GetZoom check and always writes 1; without it, only a view not
            // already at 1 is changed.
            if (isForce || webView.GetZoom() != 1f)
            {
                webView.Zoom(1f);
            }
        }

        private void ZoomBy(float delta)
        {
            WebView webView = GetActiveWebView();
            if (webView == null || !webView.IsInitialized())
            {
                return;
            }
            // A zoom of zero or below counts as 1, so ZoomIn from an unreported zoom gives 1.1
            // instead of 0.1 clamped up to 0.5.
            float zoom = webView.GetZoom() <= 0f ? 1f : webView.GetZoom();
            // Kept within 0.5 to 3.0, so ZoomIn at 2.95 gives 3.0, not 3.05.
            webView.Zoom(Mathf.Clamp(zoom + delta, MinZoom, MaxZoom));
        }
    }
}
