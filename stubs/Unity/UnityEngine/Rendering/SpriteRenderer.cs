// Stand-in for UnityEngine.SpriteRenderer (Unity engine): holds the sprite (nothing is drawn).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        internal override Bounds LocalBounds() { return sprite != null ? sprite.bounds : new Bounds(); }
    }
}
