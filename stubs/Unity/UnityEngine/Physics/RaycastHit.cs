// Stand-in for UnityEngine.RaycastHit (Unity engine): where a ray hit a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// This is always the collider's transform; Unity gives the transform of the attached
        /// Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
