// Stand-in for UnityEngine.UI.Image (Unity UI): shows a sprite; holds the sprite and fill values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        private Sprite m_OverrideSprite;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override Texture mainTexture
        {
            get
            {
                if (overrideSprite != null) return overrideSprite.texture;
                // With neither a sprite nor a material texture, this gives null; Unity returns its
                // white texture.
                return material != null && material.mainTexture != null ? material.mainTexture : null;
            }
        }
    }
}
