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
    }
}
