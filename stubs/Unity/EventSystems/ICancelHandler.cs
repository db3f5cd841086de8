// Stand-in for UnityEngine.EventSystems.ICancelHandler (Unity UI): marks a receiver of OnCancel events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's ICancelHandler requires OnCancel(BaseEventData).
    /// </summary>
    public interface ICancelHandler : IEventSystemHandler
    {
    }
}
