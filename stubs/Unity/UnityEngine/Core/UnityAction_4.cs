// Stand-in for UnityEngine.Events.UnityAction<T0, T1, T2, T3> (Unity engine): a callback with 4 argument(s).
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
}
