/*
 * Keeps the sit flag from a height queue it shares with its owner. The owner pushes heights and
 * calls Update, and calls UpdateDetectingThreshold again when the calibrated heights change,
 * because the threshold is computed only then.
 */
namespace VRMeeting
{
    /// <summary>
    /// Tells whether the user sits from the headset heights of the last frames: sitting when their average is below the
    /// middle between the calibrated sit and stand heights, standing when above (the queue must be full to decide).
    /// </summary>
    public class SitPoseDetector
    {
        private readonly ValueQueue hmdHeightQueue;
        private float detectingThreshold;

        public bool IsSitPoseDetected { get; private set; }

        public SitPoseDetector(ValueQueue hmdHeightQueue)
        {
            this.hmdHeightQueue = hmdHeightQueue;
            UpdateDetectingThreshold();
        }

        public void UpdateDetectingThreshold()
        {
            VRMeetingAvatarManager manager = VRMeetingAvatarManager.instance;
            float stand = manager == null ? VRMeetingAvatarManager.DefaultUserHeight : manager.UnscaledStandPoseHmdHeight;
            // With no manager, sit is 80% of stand: for a stand height of 1.6 the sit height is
            // 1.28 and the threshold is 1.44.
            float sit = manager == null ? stand * 0.8f : manager.UnscaledSitPoseHmdHeight;
            detectingThreshold = (stand + sit) * 0.5f;
        }

        public void Update()
        {
            // Until the queue is full, the flag keeps its last value, which is false at the start.
            if (!hmdHeightQueue.IsFull) {
                return;
            }
            IsSitPoseDetected = hmdHeightQueue.Average() < detectingThreshold;
        }
    }
}
