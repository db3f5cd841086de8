// Stand-in for UnityEngine.Font (Unity engine): a font asset (its name and size; no glyphs are rasterized).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public int fontSize { get; set; } = 14;
        public bool dynamic { get { return true; } }
        public Material material { get; set; }
    }
}
