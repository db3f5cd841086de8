// Stand-in for UnityEngine.EventSystems.IPointerEnterHandler (Unity UI): receives OnPointerEnter events.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler : IEventSystemHandler
    {
    }
}
