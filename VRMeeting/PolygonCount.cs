/*
 * Counts the triangles in every mesh under this object once at startup and logs the total. Meshes
 * on mesh filters and on skinned renderers are gathered separately, and every submesh of each adds
 * its triangle count.
 */
using UnityEngine;

public class PolygonCount : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        int polygonCounts = 0;
        MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in meshFilters)
        {
            for (int i = 0; i < meshFilter.sharedMesh.subMeshCount; i++)
            {
                // Each triangle takes three indices, so a submesh with 36 indices adds 12.
                polygonCounts += meshFilter.sharedMesh.GetTriangles(i).Length / 3;
            }
        }

        SkinnedMeshRenderer[] skinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer meshRenderer in skinnedMeshRenderers)
        {
            for (int i = 0; i < meshRenderer.sharedMesh.subMeshCount; i++)
            {
                polygonCounts += meshRenderer.sharedMesh.GetTriangles(i).Length / 3;
            }
        }

        Debug.Log("triangles=" + polygonCounts);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
