// Stand-in for UnityEngine.UI.Image (Unity UI): shows a sprite; holds the sprite, type and fill values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        private Sprite m_OverrideSprite;

        public Type type { get; set; } = Type.Simple;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override Texture mainTexture
        {
            get
            {
                if (overrideSprite != null) return overrideSprite.texture;
                return material != null && material.mainTexture != null ? material.mainTexture : null;
            }
        }

        public float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width : 0f; } }
        public float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height : 0f; } }
        public float minWidth { get { return 0f; } }
        public float minHeight { get { return 0f; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        /// <summary>Sizes the RectTransform to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (overrideSprite == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
        }
    }
}
