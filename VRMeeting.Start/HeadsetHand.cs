/*
 * A test-driven hand for the hand tracking system: its detected and pinching states are plain
 * settable values that the overridden properties report.
 */
using CommonComponent;
using CommonComponent.Events.HandTracking;
using CommonComponent.HandTracking;

namespace VRMeeting.Start
{
    /// <summary>
    /// Stands in for one hand of the headset's hand tracking (the hand tracking SDK of the first scene): the PC
    /// headset here tracks no hand unless a test says the hand is seen (and pinches).
    /// </summary>
    public class HeadsetHand : IHandTrackingHandManager
    {
        private bool detected;

        /// <summary>The hand is seen (a test says so): the tracking tells whether it sees the user's hands now.</summary>
        public bool Detected
        {
            get { return detected; }
            set
            {
                // The system-wide detection flag is read before and after the change, and
                // DetectedHandTrackingEvent is raised only when it differs, so setting the same
                // value again sends nothing.
                bool was = HandTrackingSystem.instance.IsDetectedHandTracking;
                detected = value;
                if (was != HandTrackingSystem.instance.IsDetectedHandTracking)
                {
                    EventBus.TriggerEvent(new DetectedHandTrackingEvent(HandTrackingSystem.instance.IsDetectedHandTracking));
                }
            }
        }

        /// <summary>The hand pinches (a test says so).</summary>
        public bool Pinching { get; set; }

        /// <summary>
        /// Pinching changes raise no event; readers poll IsPinching.
        /// </summary>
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
