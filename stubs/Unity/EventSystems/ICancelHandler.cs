// Stand-in for UnityEngine.EventSystems.ICancelHandler (Unity UI): receives OnCancel events.
namespace UnityEngine.EventSystems
{
    public interface ICancelHandler : IEventSystemHandler
    {
    }
}
