// Stand-in for UnityEngine.EventSystems.IUpdateSelectedHandler (Unity UI): receives OnUpdateSelected events.
namespace UnityEngine.EventSystems
{
    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
    }
}
