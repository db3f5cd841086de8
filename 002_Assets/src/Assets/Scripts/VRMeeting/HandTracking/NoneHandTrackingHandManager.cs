namespace CommonComponent.HandTracking
{
    /// <summary>
    /// A hand of a headset without hand tracking (a PC screen, a headset whose hand tracking is off): never seen.
    /// </summary>
    public class NoneHandTrackingHandManager : IHandTrackingHandManager
    {
        public override bool IsHandDetected
        {
            get { return false; }
        }
    }
}
