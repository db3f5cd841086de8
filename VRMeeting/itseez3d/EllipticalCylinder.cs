/*
 * Models an elliptical cylinder in the transform's local space. It answers whether a world point
 * lies inside and where the point projects onto the side surface. Both queries pass the point
 * through ToCylinder, which gives a distance along the chosen axis and two coordinates across it.
 * They then test or scale these against the half axes A and B and the span set by Height and
 * ShiftAlongDirection.
 */
using UnityEngine;

namespace itseez3d
{
    /// <summary>
    /// A body part's collision volume: an elliptical cylinder (half axes A and B) along one local axis of its bone,
    /// Height long, starting ShiftAlongDirection * Height from the bone. Hands are pushed out of it.
    /// </summary>
    public class EllipticalCylinder : MonoBehaviour
    {
        public enum Direction { xPos, xNeg, yPos, yNeg, zPos, zNeg }

        public float A = 0.1f;
        public float B = 0.1f;
        public float Height = 1f;
        public float ShiftAlongDirection;
        public Direction AxisDirection = Direction.yPos;

        private Vector3 Axis
        {
            get
            {
                switch (AxisDirection)
                {
                    case Direction.xPos: return Vector3.right;
                    case Direction.xNeg: return Vector3.left;
                    case Direction.yNeg: return Vector3.down;
                    case Direction.zPos: return Vector3.forward;
                    case Direction.zNeg: return Vector3.back;
                    // yPos has no case of its own and falls to the default, as does any other
                    // value, so both give up.
                    default: return Vector3.up;
                }
            }
        }

        /// <summary>The point in the cylinder's frame: along = distance along the axis, u/v = across (u against A, v against B).</summary>
        private void ToCylinder(Vector3 worldPosition, out float along, out float u, out float v, out Vector3 uAxis, out Vector3 vAxis)
        {
            Vector3 local = transform.InverseTransformPoint(worldPosition);
            Vector3 axis = Axis;
            // Crosses with forward when the axis is vertical and with up otherwise, because
            // crossing a vector with its own direction gives zero. Example: axis up gives uAxis =
            // up × forward = right, and vAxis = up × right.
            uAxis = Vector3.Cross(axis, Mathf.Abs(axis.y) > 0.5f ? Vector3.forward : Vector3.up).normalized;
            vAxis = Vector3.Cross(axis, uAxis).normalized;
            along = Vector3.Dot(local, axis);
            u = Vector3.Dot(local, uAxis);
            v = Vector3.Dot(local, vAxis);
        }

        public bool Contains(Vector3 worldPosition)
        {
            ToCylinder(worldPosition, out float along, out float u, out float v, out _, out _);
            // The span begins ShiftAlongDirection heights along the axis; e.g. Height 1 and
            // ShiftAlongDirection -0.5 give -0.5 to 0.5, centred on the origin.
            float start = ShiftAlongDirection * Height;
            if (along < start || along > start + Height)
            {
                return false;
            }
            // Ellipse test on the cross-section: a point with u = A and v = 0 sums to exactly 1
            // and counts as inside.
            return (u * u) / (A * A) + (v * v) / (B * B) <= 1f;
        }

        /// <summary>The point moved straight out from the axis onto the surface (times scale); with zAlwaysPositive the
        /// point never ends up behind the axis (v &gt;= 0).</summary>
        public Vector3 ClosestPointOnSurface(Vector3 worldPosition, float scale, bool zAlwaysPositive)
        {
            ToCylinder(worldPosition, out float along, out float u, out float v, out Vector3 uAxis, out Vector3 vAxis);
            if (zAlwaysPositive && v < 0f)
            {
                v = -v;
            }
            // r is the point's elliptical radius. Dividing u and v by it puts the point on the
            // ellipse (r = 1 is the surface). Example: A = B = 0.1 and u = 0.05 give r = 0.5, so u
            // becomes 0.1.
            float r = Mathf.Sqrt((u * u) / (A * A) + (v * v) / (B * B));
            // A point on the axis has no direction to be pushed along, so it goes to the v side at
            // distance B.
            if (r < 1e-5f)
            {
                u = 0f;
                v = B;
                r = 1f;
            }
            // along is kept unchanged, so the point moves only across the axis and is not clamped
            // to the Height span. A scale above 1 places it beyond the surface.
            Vector3 local = Axis * along + uAxis * (u / r * scale) + vAxis * (v / r * scale);
            return transform.TransformPoint(local);
        }
    }
}
