// Stand-in for UnityEngine.EventSystems.AbstractEventData (Unity UI): an event that can be marked used.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual void Reset() { m_Used = false; }
    }
}
