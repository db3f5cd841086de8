// Stand-in for UnityEngine.UI.Graphic (Unity UI): a drawable UI element's values (color, material, raycast target);
// nothing is drawn. A cross-fade sets the end value at once.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        protected Material m_Material;
        protected Color m_Color = Color.white;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
                return s_DefaultUI;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual bool raycastTarget { get; set; } = true;

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// This writes the color property itself; Unity fades the CanvasRenderer's color and leaves
        /// color unchanged.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            Color c = targetColor;
            if (!useAlpha) c.a = m_Color.a;
            color = c;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }
    }
}
