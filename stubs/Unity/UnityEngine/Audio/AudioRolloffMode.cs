// Stand-in for UnityEngine.AudioRolloffMode (Unity engine).
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }
}
