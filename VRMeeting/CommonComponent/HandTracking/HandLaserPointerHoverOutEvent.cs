/*
 * Carries only the hand, so listeners must remember which target was left.
 */
namespace CommonComponent.HandTracking
{
    /// <summary>A hand's laser pointer left the object it was on.</summary>
    public class HandLaserPointerHoverOutEvent
    {
        public Hand handId;
    }
}
