/*
 * Immutable event with one flag: true when tracking switched to hands, false when it switched
 * back.
 */
namespace CommonComponent.Events.HandTracking
{
    /// <summary>
    /// The user's hands started (isDetected) or stopped being tracked in place of the controllers.
    /// </summary>
    public class DetectedHandTrackingEvent
    {
        public readonly bool isDetected;

        public DetectedHandTrackingEvent(bool inIsDetected)
        {
            isDetected = inIsDetected;
        }
    }
}
