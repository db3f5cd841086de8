/*
 * Stores the drag multiplier and the screen scale that its owner sets.
 */
using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// Drags a web page's content with the pointer: the factor a pointer drag is multiplied by, and the scale of the
    /// screen the page is shown on.
    /// </summary>
    public class ScreenContentDraggable : MonoBehaviour
    {
        private Vector2 dragFactor = Vector2.one;
        private float screenScaleFactor = 1f;

        public void SetDragFactor(Vector2 factor)
        {
            dragFactor = factor;
        }

        public void SetScreenScaleFactor(float scale)
        {
            // Zero or negative scales fall back to 1, so the stored factor is always positive.
            screenScaleFactor = scale <= 0f ? 1f : scale;
        }
    }
}
