// Stand-in for UnityEngine.EventSystems.IPointerExitHandler (Unity UI): marks a receiver of OnPointerExit events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's IPointerExitHandler requires
    /// OnPointerExit(PointerEventData).
    /// </summary>
    public interface IPointerExitHandler : IEventSystemHandler
    {
    }
}
