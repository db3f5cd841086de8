// Stand-in for UnityEngine.BoxCollider (Unity engine): a box shape (center and size in local space).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }
}
