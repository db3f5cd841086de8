// Stand-in for UnityEngine.BoundingSphere (Unity engine): position and radius.
namespace UnityEngine
{
    /// <summary>
    /// This stub has no constructors, while Unity's BoundingSphere also takes a position with a
    /// radius, or a Vector4.
    /// </summary>
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;
    }
}
