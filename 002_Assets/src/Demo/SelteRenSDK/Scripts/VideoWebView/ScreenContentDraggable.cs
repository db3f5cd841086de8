using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// Drags a web page's content with the pointer: a drag of the pointer over the page moves (scrolls) the page by
    /// the drag times the drag factor, divided by the screen's scale (a page shown larger moves less per pixel).
    /// </summary>
    public class ScreenContentDraggable : MonoBehaviour
    {
        private Vector2 dragFactor = Vector2.one;
        private float screenScaleFactor = 1f;

        public Vector2 DragFactor { get { return dragFactor; } }
        public float ScreenScaleFactor { get { return screenScaleFactor; } }

        public void SetDragFactor(Vector2 factor)
        {
            dragFactor = factor;
        }

        public void SetScreenScaleFactor(float scale)
        {
            screenScaleFactor = scale <= 0f ? 1f : scale;
        }

        /// <summary>
        /// The pointer dragged by delta (page pixels) over the page.
        /// </summary>
        public void Drag(Vector2 delta)
        {
            WebView webView = GetComponent<WebView>();
            if (webView == null)
            {
                return;
            }
            webView.Move(delta.x * dragFactor.x / screenScaleFactor, delta.y * dragFactor.y / screenScaleFactor);
        }
    }
}
