/*
 * Mutable event: set handId and target, the object now under the pointer, before triggering it.
 */
using UnityEngine;

namespace CommonComponent.HandTracking
{
    /// <summary>A hand's laser pointer came onto an object it can interact with (a pinch then presses it, not teleports).</summary>
    public class HandLaserPointerHoverInEvent
    {
        public Hand handId;
        public Transform target;
    }
}
