// Stand-in for UnityEngine.EventSystems.IPointerExitHandler (Unity UI): receives OnPointerExit events.
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler : IEventSystemHandler
    {
    }
}
