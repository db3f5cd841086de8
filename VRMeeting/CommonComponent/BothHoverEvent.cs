using UnityEngine.Events;

namespace CommonComponent
{
    /// <summary>
    /// Both hands hover at once, with the input they came with.
    /// </summary>
    public class BothHoverEvent : UnityEvent<InputInfo>
    {
    }
}
