// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI): the canvas scaling settings; the scale factor it would give
// (for ScaleWithScreenSize) is worked out from Screen and the reference resolution.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        private float m_ScaleFactor = 1f;

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight { get; set; }

        public float scaleFactor
        {
            get
            {
                if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0f || referenceResolution.y <= 0f) return m_ScaleFactor;
                float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
                switch (screenMatchMode)
                {
                    case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                    case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                    default:
                        float log = Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight);
                        return Mathf.Pow(2f, log);
                }
            }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); }
        }
    }
}
