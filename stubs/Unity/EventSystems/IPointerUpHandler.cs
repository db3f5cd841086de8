// Stand-in for UnityEngine.EventSystems.IPointerUpHandler (Unity UI): receives OnPointerUp events.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
    }
}
