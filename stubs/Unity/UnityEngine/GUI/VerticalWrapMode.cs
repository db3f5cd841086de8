// Stand-in for UnityEngine.VerticalWrapMode (Unity engine).
namespace UnityEngine
{
    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }
}
