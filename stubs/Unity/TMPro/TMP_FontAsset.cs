// Stand-in for TMPro.TMP_FontAsset (TextMesh Pro): a font asset (its name and material; no glyph atlas).
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
        public Material material { get; set; }
    }
}
