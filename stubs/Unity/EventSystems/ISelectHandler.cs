// Stand-in for UnityEngine.EventSystems.ISelectHandler (Unity UI): receives OnSelect events.
namespace UnityEngine.EventSystems
{
    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
