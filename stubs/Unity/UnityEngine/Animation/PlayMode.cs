// Stand-in for UnityEngine.PlayMode (Unity engine): how Animation.Play treats other clips.
namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }
}
