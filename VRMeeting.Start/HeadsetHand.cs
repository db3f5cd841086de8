using CommonComponent.HandTracking;

namespace VRMeeting.Start
{
    /// <summary>
    /// Stands in for one hand of the headset's hand tracking (the hand tracking SDK of the first scene): the PC
    /// headset here tracks no hand unless a test says the hand is seen.
    /// </summary>
    public class HeadsetHand : IHandTrackingHandManager
    {
        public bool Detected { get; set; }

        public override bool IsHandDetected
        {
            get { return Detected; }
        }
    }
}
