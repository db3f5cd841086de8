// Stand-in for UnityEngine.EventSystems.IScrollHandler (Unity UI): receives OnScroll events.
namespace UnityEngine.EventSystems
{
    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
