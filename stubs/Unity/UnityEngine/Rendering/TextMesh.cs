// Stand-in for UnityEngine.TextMesh (Unity engine): 3D text as plain values (nothing is drawn).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
    }
}
