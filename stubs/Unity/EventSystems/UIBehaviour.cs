// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): base of the UI components.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Has only IsActive here; Unity's UIBehaviour also declares protected virtual lifecycle
    /// methods such as OnEnable and OnDisable for subclasses to override.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
