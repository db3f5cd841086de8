// Stand-in for UnityEngine.MeshCollider (Unity engine): a mesh shape (its bounds stand for it); a hit's texture
// coordinate is the mesh's uv at the triangle under the hit point.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); }

        internal override Vector2 TextureCoord(Vector3 p)
        {
            if (sharedMesh == null) return Vector2.zero;
            Vector3[] v = sharedMesh.vertices;
            Vector2[] uv = sharedMesh.uv;
            int[] t = uv.Length == v.Length ? sharedMesh.triangles : new int[0];
            // The first triangle whose plane holds the point's projection wins, however far the
            // point lies from that triangle; Unity gives the uv at the triangle the ray actually
            // hits.
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                // The point's barycentric coordinates (s, r) in the triangle's plane.
                Vector3 a = v[t[i]], e1 = v[t[i + 1]] - a, e2 = v[t[i + 2]] - a, q = p - a;
                float d11 = Vector3.Dot(e1, e1), d12 = Vector3.Dot(e1, e2), d22 = Vector3.Dot(e2, e2), q1 = Vector3.Dot(q, e1), q2 = Vector3.Dot(q, e2);
                float den = d11 * d22 - d12 * d12;
                if (den == 0f) continue;
                float s = (d22 * q1 - d12 * q2) / den, r = (d11 * q2 - d12 * q1) / den;
                if (s >= -1e-5f && r >= -1e-5f && s + r <= 1f + 1e-5f)
                {
                    return uv[t[i]] + (uv[t[i + 1]] - uv[t[i]]) * s + (uv[t[i + 2]] - uv[t[i]]) * r;
                }
            }
            return Vector2.zero;
        }
    }
}
