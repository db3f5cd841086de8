// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh of its object; `mesh` makes an own copy.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        // Instance that made m_Mesh its own copy (a copy made by Instantiate does not own it).
        private int m_Owner;

        private bool m_Own
        {
            get { return m_Owner == GetInstanceID(); }
            set { m_Owner = value ? GetInstanceID() : 0; }
        }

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
