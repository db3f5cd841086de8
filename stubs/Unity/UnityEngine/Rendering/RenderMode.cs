// Stand-in for UnityEngine.RenderMode (Unity engine): how a Canvas is placed.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }
}
