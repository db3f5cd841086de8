// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): wires a prefab's event to a method of an object of
// the prefab, as its inspector does (the start's prefab fillers are the prefabs).
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call);
        }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.AddPersistentCall(call);
        }

        public static void AddPersistentListener<T0, T1>(UnityEvent<T0, T1> unityEvent, UnityAction<T0, T1> call)
        {
            unityEvent.AddPersistentCall(call);
        }

        // A call of a method without arguments on an event of one (the inspector's "no parameter" choice).
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call, new object[0]);
        }

        // A call with the argument the inspector gives it (a button of one value).
        public static void AddPersistentListener<T0>(UnityEventBase unityEvent, UnityAction<T0> call, T0 argument)
        {
            // Unity has no such generic method, only typed ones such as AddIntPersistentListener;
            // this stub takes any argument type.
            unityEvent.AddPersistentCall(call, new object[] { argument });
        }
    }
}
