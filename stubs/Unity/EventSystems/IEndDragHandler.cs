// Stand-in for UnityEngine.EventSystems.IEndDragHandler (Unity UI): receives OnEndDrag events.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
