/*
 * Holds the cursor's display settings set by its owner: the size, applied at once as a uniform
 * scale of the cursor transform, plus the web view, the sync id and the sync on/off state.
 */
using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// Shows a web page's cursor on the page: the local pointer on a page one drives, or the sharer's cursor (synced
    /// by the shared window's id) on a page streamed from someone else.
    /// </summary>
    public class CursorPresenter : MonoBehaviour
    {
        [SerializeField] private Transform cursorTransform;

        private float cursorSize = 1f;
        private string syncId = string.Empty;
        private bool isStartSync = false;
        private WebView webView;

        public void SetCursorSize(float size)
        {
            cursorSize = size;
            // The size is stored even when no cursor transform is assigned.
            if (cursorTransform != null)
            {
                cursorTransform.localScale = Vector3.one * size;
            }
        }

        /// <summary>
        /// The web view whose cursor (the sharer's) is sent while syncing.
        /// </summary>
        public void SetWebView(WebView webView)
        {
            this.webView = webView;
        }

        public void SetSyncId(string id)
        {
            // A null id is stored as empty.
            syncId = id ?? string.Empty;
        }

        public void SetStartSync(bool isStart)
        {
            isStartSync = isStart;
        }
    }
}
