// Stand-in for UnityEngine.TextAlignment (Unity engine): TextMesh line alignment.
namespace UnityEngine
{
    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }
}
