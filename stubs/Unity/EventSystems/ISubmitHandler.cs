// Stand-in for UnityEngine.EventSystems.ISubmitHandler (Unity UI): marks a receiver of OnSubmit events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's ISubmitHandler requires OnSubmit(BaseEventData).
    /// </summary>
    public interface ISubmitHandler : IEventSystemHandler
    {
    }
}
