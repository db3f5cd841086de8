// Stand-in for UnityEngine.MeshRenderer (Unity engine): renders the MeshFilter's mesh (nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            MeshFilter filter = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
        }
    }
}
