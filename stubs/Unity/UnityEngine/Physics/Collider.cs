// Stand-in for UnityEngine.Collider (Unity engine): a collision shape; its world bounds come from the shape and the
// transform, and Collider.Raycast tests the ray against those bounds (there is no physics scene).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The shape's box in local space (a point for the base shape).</summary>
        internal virtual Bounds LocalBounds() { return new Bounds(); }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                if (transform == null) return local;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 e = local.extents;
                Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0f, 0f));
                Vector3 ay = m.MultiplyVector(new Vector3(0f, e.y, 0f));
                Vector3 az = m.MultiplyVector(new Vector3(0f, 0f, e.z));
                Vector3 ext = new Vector3(
                    System.Math.Abs(ax.x) + System.Math.Abs(ay.x) + System.Math.Abs(az.x),
                    System.Math.Abs(ax.y) + System.Math.Abs(ay.y) + System.Math.Abs(az.y),
                    System.Math.Abs(ax.z) + System.Math.Abs(ay.z) + System.Math.Abs(az.z));
                return new Bounds(m.MultiplyPoint(local.center), ext * 2f);
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            if (!enabled || !bounds.IntersectRay(ray, out distance) || distance > maxDistance) return false;
            hitInfo.point = ray.GetPoint(distance);
            hitInfo.distance = distance;
            hitInfo.normal = -ray.direction;
            hitInfo.collider = this;
            return true;
        }

        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }
}
