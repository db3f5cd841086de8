// Stand-in for UnityEngine.SendMessageOptions (Unity engine): whether SendMessage needs a receiver.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
