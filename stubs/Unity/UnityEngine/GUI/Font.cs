// Stand-in for UnityEngine.Font (Unity engine): a font asset (its name and material; no glyphs are rasterized).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public Material material { get; set; }
    }
}
