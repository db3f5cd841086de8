// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): what the inspector does when a listener is set on a
// prefab's event, for the prefabs a start builds by hand; copies of the prefab call it on their copy of the target.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.AddPersistentDelegate(call);
        }
    }
}
