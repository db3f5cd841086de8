// Stand-in for UnityEngine.StereoTargetEyeMask (Unity engine).
namespace UnityEngine
{
    public enum StereoTargetEyeMask
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = 3
    }
}
