// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh of its object; `mesh` makes an own copy.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Own;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; m_Own = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Own = true;
                }
                else if (!m_Own)
                {
                    Mesh copy = (Mesh)Instantiate(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_Own = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Own = true; }
        }
    }
}
