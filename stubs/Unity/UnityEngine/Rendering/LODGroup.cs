// Stand-in for UnityEngine.LODGroup (Unity engine): holds the LOD levels of an object (no switching is computed).
namespace UnityEngine
{
    public class LODGroup : Component
    {
        private LOD[] m_LODs = new LOD[0];

        public LOD[] GetLODs() { return (LOD[])m_LODs.Clone(); }

        public void SetLODs(LOD[] lods) { m_LODs = (LOD[])(lods ?? new LOD[0]).Clone(); }
    }
}
