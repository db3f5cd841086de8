// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity UI): an event of an EventSystem.
namespace UnityEngine.EventSystems
{
    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored in this stub; Unity's BaseEventData keeps it to back
        /// its selectedObject and currentInputModule properties.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
