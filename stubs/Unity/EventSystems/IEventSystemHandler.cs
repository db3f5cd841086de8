// Stand-in for UnityEngine.EventSystems.IEventSystemHandler (Unity UI): marker of the event handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
