// Stand-in for UnityEngine.EventSystems.AbstractEventData (Unity UI): the base of the event data.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Empty in this stub; Unity's AbstractEventData has the used flag with Use and Reset.
    /// </summary>
    public abstract class AbstractEventData
    {
    }
}
