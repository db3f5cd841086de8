// Stand-in for UnityEngine.EventSystems.IInitializePotentialDragHandler (Unity UI): receives OnInitializePotentialDrag events.
namespace UnityEngine.EventSystems
{
    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }
}
