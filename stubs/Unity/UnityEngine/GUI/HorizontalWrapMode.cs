// Stand-in for UnityEngine.HorizontalWrapMode (Unity engine).
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }
}
