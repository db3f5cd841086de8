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

        protected void AddDelegate(Delegate d) { if (d != null) (listeners ??= new List<Delegate>()).Add(d); }

        protected void RemoveDelegate(Delegate d) { if (d != null) listeners?.Remove(d); }

        /// <summary>A snapshot, so listeners may add or remove listeners while the event runs.</summary>
        protected Delegate[] Snapshot() { return listeners == null ? Array.Empty<Delegate>() : listeners.ToArray(); }

        public void RemoveAllListeners() { listeners?.Clear(); }

        /// <summary>Listeners the prefab holds (set in the inspector): a copy of the prefab calls them on its copies of the targets.</summary>
        private List<PersistentCall> persistentCalls;

        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public MethodInfo method;
        }

        internal void AddPersistentDelegate(Delegate d) { (persistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = (Object)d.Target, method = d.Method }); }

        /// <summary>The persistent listeners whose targets are there, as delegates of the given type.</summary>
        protected IEnumerable<Delegate> PersistentDelegates(Type delegateType)
        {
            foreach (PersistentCall call in persistentCalls?.ToArray() ?? Array.Empty<PersistentCall>())
                if (call.target) yield return Delegate.CreateDelegate(delegateType, call.target, call.method);
        }
    }
}
