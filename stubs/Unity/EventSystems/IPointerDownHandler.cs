// Stand-in for UnityEngine.EventSystems.IPointerDownHandler (Unity UI): marks a receiver of OnPointerDown events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's IPointerDownHandler requires
    /// OnPointerDown(PointerEventData).
    /// </summary>
    public interface IPointerDownHandler : IEventSystemHandler
    {
    }
}
