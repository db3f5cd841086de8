// Stand-in for UnityEngine.EventSystems.IMoveHandler (Unity UI): receives OnMove events.
namespace UnityEngine.EventSystems
{
    public interface IMoveHandler : IEventSystemHandler
    {
    }
}
