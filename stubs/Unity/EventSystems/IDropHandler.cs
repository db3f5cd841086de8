// Stand-in for UnityEngine.EventSystems.IDropHandler (Unity UI): receives OnDrop events.
namespace UnityEngine.EventSystems
{
    public interface IDropHandler : IEventSystemHandler
    {
    }
}
