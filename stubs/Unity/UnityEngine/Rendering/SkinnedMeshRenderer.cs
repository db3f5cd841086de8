// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a skinned mesh with bones and blend shape weights;
// BakeMesh copies the mesh as it is (no skinning is computed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        private Dictionary<int, float> m_Weights = new Dictionary<int, float>();

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Bounds localBounds { get; set; }

        public float GetBlendShapeWeight(int index)
        {
            float w;
            return m_Weights.TryGetValue(index, out w) ? w : 0f;
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            m_Weights = new Dictionary<int, float>(m_Weights);
            m_Weights[index] = value;
        }

        public void BakeMesh(Mesh mesh) { BakeMesh(mesh, false); }

        /// <summary>
        /// Blend shape weights and useScale are ignored here, while Unity's bake applies the set
        /// weights to the vertices.
        /// </summary>
        public void BakeMesh(Mesh mesh, bool useScale)
        {
            if (mesh == null) return;
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.uv = sharedMesh.uv;
            mesh.subMeshCount = sharedMesh.subMeshCount;
            for (int i = 0; i < sharedMesh.subMeshCount; i++) mesh.SetTriangles(sharedMesh.GetTriangles(i), i);
            mesh.RecalculateBounds();
        }

        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : localBounds; }
    }
}
