using UnityEngine.Events;

namespace CommonComponent
{
    /// <summary>
    /// Both hands hover at once, with the input they came with.
    /// </summary>
    [System.Serializable]
    public class BothHoverEvent : UnityEvent<InputInfo>
    {
    }
}
