// Stand-in for UnityEngine.EventSystems.IBeginDragHandler (Unity UI): receives OnBeginDrag events.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
