// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the common base of the UnityEvent types.
using System;
using System.Collections.Generic;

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
    }
}
