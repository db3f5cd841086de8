// Stand-in for UnityEngine.RenderTextureReadWrite (Unity engine): color space of a render texture.
namespace UnityEngine
{
    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }
}
