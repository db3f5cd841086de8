// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (Unity UI): receives pointer click events.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
