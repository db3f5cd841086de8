// Stand-in for UnityEngine.Collider (Unity engine): a collision shape; its world bounds come from the shape and the
// transform (an empty box while it is disabled or its object inactive), and a ray is tested against the shape's box
// turned and scaled with the transform (Physics queries use it); a hit gives the shape's texture coordinate there.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The shape's box in local space (a point for the base shape).</summary>
        internal virtual Bounds LocalBounds() { return new Bounds(); }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                if (transform == null) return local;
                // As in the engine, a disabled collider, or one of an inactive object, has an empty box.
                if (!enabled || !gameObject.activeInHierarchy) return new Bounds();
                return Renderer.WorldBounds(local, transform.localToWorldMatrix);
            }
        }

        /// <summary>Where the ray enters the shape's box (in the transform's space) within maxDistance, with the normal of
        /// the face it enters; as in the engine, a ray starting inside the shape does not hit it.</summary>
        internal bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            // The engine's Collider is abstract: a plain one (the blank for an unwired Collider field) has no shape.
            if (GetType() == typeof(Collider)) return false;
            Bounds local = LocalBounds();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            // The map is affine, so the local ray o + t * d is at the same t as the world ray (t in world units).
            Vector3 o = toLocal.MultiplyPoint(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 lo = local.min, hi = local.max;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (float.IsNaN(o[i]) || float.IsNaN(d[i])) return false;
                if (System.Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                tExit = System.Math.Min(tExit, t2);
                if (tEnter > tExit) return false;
            }
            if (axis < 0 || tEnter < 0f || tEnter > maxDistance) return false;
            Vector3 normal = Vector3.zero;
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            hitInfo.point = ray.GetPoint(tEnter);
            hitInfo.normal = transform.rotation * normal;
            hitInfo.distance = tEnter;
            hitInfo.collider = this;
            hitInfo.textureCoord = TextureCoord(o + d * tEnter);
            return true;
        }

        /// <summary>The texture coordinate at a local point on the shape (none for the base shape).</summary>
        internal virtual Vector2 TextureCoord(Vector3 localPoint) { return Vector2.zero; }
    }
}
