// Stand-in for UnityEngine.Events.UnityAction<T0, T1, T2> (Unity engine): a callback with 3 argument(s).
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}
