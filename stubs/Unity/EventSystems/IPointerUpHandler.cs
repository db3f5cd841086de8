// Stand-in for UnityEngine.EventSystems.IPointerUpHandler (Unity UI): marks a receiver of OnPointerUp events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's IPointerUpHandler requires
    /// OnPointerUp(PointerEventData).
    /// </summary>
    public interface IPointerUpHandler : IEventSystemHandler
    {
    }
}
