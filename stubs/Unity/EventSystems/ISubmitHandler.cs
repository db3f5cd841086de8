// Stand-in for UnityEngine.EventSystems.ISubmitHandler (Unity UI): receives OnSubmit events.
namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler : IEventSystemHandler
    {
    }
}
