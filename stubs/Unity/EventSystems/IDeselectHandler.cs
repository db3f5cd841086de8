// Stand-in for UnityEngine.EventSystems.IDeselectHandler (Unity UI): receives OnDeselect events.
namespace UnityEngine.EventSystems
{
    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
