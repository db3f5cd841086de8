// Stand-in for UnityEngine.Mesh (Unity engine): vertex, index and blend shape data as plain arrays (no GPU upload).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_UV = new Vector2[0];
        private Vector2[] m_UV2 = new Vector2[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private List<string> m_BlendShapes = new List<string>();
        private Bounds m_Bounds;

        public Mesh()
        {
        }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])(value ?? new Vector2[0]).Clone(); } }

        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (int[] s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                // Unlike Unity, the indices are not checked against the vertex count here.
                m_SubMeshes = new List<int[]> { (int[])(value ?? new int[0]).Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                var list = new List<int[]>(m_SubMeshes);
                while (list.Count < value) list.Add(new int[0]);
                if (list.Count > value) list.RemoveRange(value, list.Count - value);
                m_SubMeshes = list;
            }
        }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public int blendShapeCount { get { return m_BlendShapes.Count; } }

        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            // Unity reports a submesh index past subMeshCount as an error; this stub grows
            // subMeshCount to fit instead.
            if (submesh >= m_SubMeshes.Count) subMeshCount = submesh + 1;
            var list = new List<int[]>(m_SubMeshes);
            list[submesh] = (int[])triangles.Clone();
            m_SubMeshes = list;
        }

        public string GetBlendShapeName(int shapeIndex)
        {
            if (shapeIndex < 0 || shapeIndex >= m_BlendShapes.Count) throw new ArgumentOutOfRangeException("shapeIndex");
            return m_BlendShapes[shapeIndex];
        }

        public int GetBlendShapeIndex(string blendShapeName) { return m_BlendShapes.IndexOf(blendShapeName); }

        /// <summary>
        /// Only the name is kept here: the weight and the delta arrays are ignored, unlike Unity,
        /// which stores each frame.
        /// </summary>
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!m_BlendShapes.Contains(shapeName)) m_BlendShapes = new List<string>(m_BlendShapes) { shapeName };
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_UV = new Vector2[0];
            m_UV2 = new Vector2[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }

        /// <summary>Joins the meshes, each moved by its transform matrix (as one submesh or one submesh per instance).</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // Unlike Unity, tangents and the second UV set are not carried into the combined mesh.
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var uvs = new List<Vector2>();
            var subs = new List<int[]>();
            var merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                Matrix4x4 m = useMatrices ? ci.transform : Matrix4x4.identity;
                foreach (Vector3 v in ci.mesh.m_Vertices) verts.Add(m.MultiplyPoint3x4(v));
                foreach (Vector3 nn in ci.mesh.m_Normals) norms.Add(m.MultiplyVector(nn).normalized);
                uvs.AddRange(ci.mesh.m_UV);
                int[] tris = ci.mesh.GetTriangles(Mathf.Clamp(ci.subMeshIndex, 0, ci.mesh.subMeshCount - 1));
                for (int i = 0; i < tris.Length; i++) tris[i] += offset;
                if (mergeSubMeshes) merged.AddRange(tris);
                else subs.Add(tris);
            }
            m_Vertices = verts.ToArray();
            m_Normals = norms.Count == verts.Count ? norms.ToArray() : new Vector3[0];
            m_UV = uvs.Count == verts.Count ? uvs.ToArray() : new Vector2[0];
            m_SubMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (subs.Count > 0 ? subs : new List<int[]> { new int[0] });
            RecalculateBounds();
        }
    }
}
