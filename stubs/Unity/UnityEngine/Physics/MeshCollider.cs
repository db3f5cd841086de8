// Stand-in for UnityEngine.MeshCollider (Unity engine): a mesh shape (its bounds stand for it).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); }
    }
}
