// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh of its object.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }
}
