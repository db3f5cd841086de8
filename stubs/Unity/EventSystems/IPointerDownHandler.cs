// Stand-in for UnityEngine.EventSystems.IPointerDownHandler (Unity UI): receives OnPointerDown events.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
    }
}
