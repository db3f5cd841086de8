using UnityEngine.Events;

namespace CommonComponent
{
    /// <summary>
    /// A hover of one hand (its pointer or the hand itself) and the input it came with.
    /// </summary>
    [System.Serializable]
    public class HoverEvent : UnityEvent<Hand, InputInfo>
    {
    }
}
