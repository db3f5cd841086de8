// Stand-in for UnityEngine.Events.UnityAction (Unity engine): a callback with no arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
