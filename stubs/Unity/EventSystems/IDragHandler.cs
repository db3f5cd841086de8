// Stand-in for UnityEngine.EventSystems.IDragHandler (Unity UI): receives OnDrag events.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
