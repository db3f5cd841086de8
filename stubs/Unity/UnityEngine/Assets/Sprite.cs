// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture with a pivot, as plain data.
namespace UnityEngine
{
    public class Sprite : Object
    {
        // Blank: a 2x2 texture (for references a scene would have wired); Create sets the real values.
        private Sprite()
        {
            texture = new Texture2D(2, 2);
            rect = new Rect(0f, 0f, 2f, 2f);
            pivot = new Vector2(1f, 1f);
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>
        /// The extrude and meshType arguments are ignored here; in Unity they shape the sprite's
        /// generated mesh.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            var sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            // The pivot is given normalized and kept in pixels, as Unity reports it.
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit;
            sprite.border = border;
            sprite.name = texture.name;
            return sprite;
        }

        // generateFallbackPhysicsShape: no physics shape is made here.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }
    }
}
