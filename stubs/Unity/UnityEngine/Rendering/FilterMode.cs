// Stand-in for UnityEngine.FilterMode (Unity engine): texture sampling.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }
}
