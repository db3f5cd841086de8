// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the common base of the UnityEvent types.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>Listeners added from code; a copy of a prefab does not share them.</summary>
        [NonSerialized] private List<Delegate> listeners;

        /// <summary>Calls the prefab holds (wired in its inspector, with the argument given there if any): a copy of the prefab calls the method on the copy of the target.</summary>
        [SerializeField] private List<PersistentCall> persistentCalls;

        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] arguments;
        }

        protected void AddDelegate(Delegate d) { if (d != null) (listeners ??= new List<Delegate>()).Add(d); }

        protected void RemoveDelegate(Delegate d) { if (d != null) listeners?.Remove(d); }

        internal void AddPersistentCall(Delegate call, object[] arguments = null)
        {
            (persistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = (Object)call.Target, method = call.Method, arguments = arguments });
        }

        /// <summary>A snapshot, so listeners may add or remove listeners while the event runs.</summary>
        protected Delegate[] Snapshot() { return listeners == null ? Array.Empty<Delegate>() : listeners.ToArray(); }

        /// <summary>The prefab's calls, of targets not destroyed.</summary>
        protected void InvokePersistentCalls(params object[] args)
        {
            if (persistentCalls == null) return;
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target != null) call.method.Invoke(call.target, call.arguments ?? args);
            }
        }

        public void RemoveAllListeners() { listeners?.Clear(); }
    }
}
