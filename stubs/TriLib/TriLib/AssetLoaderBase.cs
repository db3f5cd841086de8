// Stand-in for TriLib.AssetLoaderBase (TriLib model loader): reads a model file into a GameObject with one child a
// mesh. Reads Wavefront OBJ text ("v" vertices, "f" polygons triangulated, "o"/"g" objects); other formats are refused with
// LoadFailedException. Before building, the face count is handed to verifyFaceLimitCallback (which may throw to refuse).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace TriLib
{
    public class AssetLoaderBase
    {
        /// <summary>The object a failed load hands to the callback (compared by the caller).</summary>
        public static GameObject errorObject;

        public MeshData[] MeshData;
        public string fileExtension = string.Empty;
        public Action<uint> verifyFaceLimitCallback;
        public Action<uint> verifyTextureLimitCallback;

        private class ObjMesh
        {
            public string name;
            public readonly List<int> triangles = new List<int>();
            public int faces;
        }

        /// <summary>
        /// The options argument is never read in this stub, while TriLib applies its switches (such
        /// as skipping cameras or lights) to the load.
        /// </summary>
        protected GameObject LoadModel(string fileName, Stream stream, string extension, AssetLoaderOptions options)
        {
            fileExtension = extension;
            if (!string.Equals(extension, ".obj", StringComparison.OrdinalIgnoreCase))
            {
                throw new LoadFailedException(LoadFailedException.Reason.UnsupportedFormat, "cannot read " + extension + " files: " + fileName);
            }

            var vertices = new List<Vector3>();
            var meshes = new List<ObjMesh>();
            ObjMesh current = null;
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    switch (parts[0])
                    {
                        case "v":
                            vertices.Add(new Vector3(Num(parts, 1), Num(parts, 2), Num(parts, 3)));
                            break;
                        case "o":
                        case "g":
                            current = new ObjMesh { name = parts.Length > 1 ? parts[1] : "default" };
                            meshes.Add(current);
                            break;
                        case "f":
                            if (current == null)
                            {
                                current = new ObjMesh { name = "default" };
                                meshes.Add(current);
                            }
                            var corners = new List<int>();
                            for (int i = 1; i < parts.Length; i++)
                            {
                                int index = int.Parse(parts[i].Split('/')[0], CultureInfo.InvariantCulture);
                                corners.Add(index < 0 ? vertices.Count + index : index - 1);
                            }
                            for (int i = 2; i < corners.Count; i++)
                            {
                                current.triangles.Add(corners[0]);
                                current.triangles.Add(corners[i - 1]);
                                current.triangles.Add(corners[i]);
                            }
                            // Triangulated as the importer does: a polygon of n corners is n - 2 faces.
                            current.faces += Math.Max(0, corners.Count - 2);
                            break;
                    }
                }
            }

            uint totalFaces = 0;
            foreach (ObjMesh m in meshes) totalFaces += (uint)m.faces;
            if (verifyFaceLimitCallback != null)
            {
                verifyFaceLimitCallback(totalFaces);
            }

            var root = new GameObject(Path.GetFileNameWithoutExtension(fileName));
            var data = new List<MeshData>();
            foreach (ObjMesh m in meshes)
            {
                if (m.faces == 0) continue;
                var child = new GameObject(m.name);
                child.transform.SetParent(root.transform, false);
                var mesh = new Mesh();
                mesh.name = m.name;
                // Every child mesh here gets the file's whole vertex list, not just the vertices
                // its own faces use, so each MeshData.VertexCount is the file's total; in TriLib
                // each mesh holds only its own vertices.
                mesh.vertices = vertices.ToArray();
                mesh.triangles = m.triangles.ToArray();
                child.AddComponent<MeshFilter>().sharedMesh = mesh;
                child.AddComponent<MeshRenderer>();
                data.Add(new MeshData(m.name, vertices.Count, m.faces));
            }
            MeshData = data.ToArray();
            return root;
        }

        private static float Num(string[] parts, int i)
        {
            return parts.Length > i ? float.Parse(parts[i], CultureInfo.InvariantCulture) : 0f;
        }
    }
}
