// Stand-in for the mesh records TriLib keeps of a loaded model (AssetLoaderBase.MeshData): one a mesh, its counts.
namespace TriLib
{
    public class MeshData
    {
        public readonly string Name;
        public readonly int VertexCount;
        public readonly int FaceCount;

        public MeshData(string name, int vertexCount, int faceCount)
        {
            Name = name;
            VertexCount = vertexCount;
            FaceCount = faceCount;
        }
    }
}
