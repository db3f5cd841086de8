using CommonComponent.HandTracking;

namespace VRMeeting.Start
{
    /// <summary>
    /// Stands in for one hand of the headset's hand tracking (the hand tracking SDK of the first scene): the PC
    /// headset here tracks no hand unless a test says the hand is seen (and pinches).
    /// </summary>
    public class HeadsetHand : IHandTrackingHandManager
    {
        public bool Detected { get; set; }

        /// <summary>The hand pinches (a test says so).</summary>
        public bool Pinching { get; set; }

        public override bool IsPinching
        {
            get { return Pinching; }
        }

        public override bool IsHandDetected
        {
            get { return Detected; }
        }
    }
}
