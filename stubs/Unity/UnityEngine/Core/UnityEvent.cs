// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): an event with no arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke() { InvokePersistentCalls(); foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }
}
