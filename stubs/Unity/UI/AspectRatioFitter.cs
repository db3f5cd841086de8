// Stand-in for UnityEngine.UI.AspectRatioFitter (Unity UI): keeps its RectTransform at an aspect ratio (width/height)
// by changing the height or the width, or fitting/enveloping the parent.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None = 0,
            WidthControlsHeight = 1,
            HeightControlsWidth = 2,
            FitInParent = 3,
            EnvelopeParent = 4
        }

        /// <summary>
        /// Nothing in this class sets the mode, so it stays None and setting aspectRatio resizes
        /// nothing; Unity exposes it as the aspectMode property.
        /// </summary>
        private AspectMode m_AspectMode = AspectMode.None;
        private float m_AspectRatio = 1f;

        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; UpdateRect(); } }

        private void UpdateRect()
        {
            var rt = transform as RectTransform;
            if (rt == null || m_AspectRatio <= 0f) return;
            switch (m_AspectMode)
            {
                case AspectMode.WidthControlsHeight:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.width / m_AspectRatio);
                    break;
                case AspectMode.HeightControlsWidth:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.height * m_AspectRatio);
                    break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                    var parent = rt.parent as RectTransform;
                    if (parent == null) break;
                    Vector2 p = parent.rect.size;
                    bool widthLimits = p.y * m_AspectRatio < p.x;
                    if (m_AspectMode == AspectMode.EnvelopeParent) widthLimits = !widthLimits;
                    Vector2 size = widthLimits ? new Vector2(p.y * m_AspectRatio, p.y) : new Vector2(p.x, p.x / m_AspectRatio);
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.anchoredPosition = Vector2.zero;
                    rt.sizeDelta = size - p;
                    break;
            }
        }
    }
}
