// Stand-in for UnityEngine.EventSystems.IMoveHandler (Unity UI): marks a receiver of OnMove events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares no method in this stub; Unity's IMoveHandler requires OnMove(AxisEventData).
    /// </summary>
    public interface IMoveHandler : IEventSystemHandler
    {
    }
}
