// Stand-in for UnityEngine.UI.RawImage (Unity UI): shows a texture; holds the texture and its UV rectangle.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture
        {
            get
            {
                if (texture != null) return texture;
                // This gives null where Unity returns its white texture.
                return material != null ? material.mainTexture : null;
            }
        }
    }
}
