// Stand-in for UnityEngine.EventSystems.IDropHandler (Unity UI): marks a receiver of OnDrop events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's IDropHandler requires OnDrop(PointerEventData).
    /// </summary>
    public interface IDropHandler : IEventSystemHandler
    {
    }
}
