// Stand-in for UnityEngine.EventSystems.IUpdateSelectedHandler (Unity UI): marks a receiver of OnUpdateSelected events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's IUpdateSelectedHandler requires
    /// OnUpdateSelected(BaseEventData).
    /// </summary>
    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
    }
}
