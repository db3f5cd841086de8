// Stand-in for TMPro.TextMeshPro (TextMesh Pro): a text in the 3D scene (see TMP_Text); holds its sorting order.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
