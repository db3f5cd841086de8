// Stand-in for UnityEngine.EventSystems.IPointerEnterHandler (Unity UI): marks a receiver of OnPointerEnter events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's IPointerEnterHandler requires
    /// OnPointerEnter(PointerEventData).
    /// </summary>
    public interface IPointerEnterHandler : IEventSystemHandler
    {
    }
}
