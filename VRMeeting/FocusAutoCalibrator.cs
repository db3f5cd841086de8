/*
 * Each call to Update compares the calibrated headset height with the value from the previous
 * call. After 3 seconds in which each change stays under 2 cm, it asks the avatar manager to
 * recalibrate at the standing pose and restarts the count. A sitting pose, a missing manager or a
 * missing height adjuster reset the count without recording a height.
 */
namespace VRMeeting
{
    /// <summary>
    /// Stand-alone headsets (Focus, Hubble) lose their floor: while the user stands still, the standing height is taken
    /// again from the headset so the avatar keeps its feet on the floor.
    /// </summary>
    public class FocusAutoCalibrator
    {
        private static readonly float StillHeightRange = 0.02f;
        private static readonly float StillTimeToCalibrate = 3.0f;

        private float stillTime;
        /// <summary>
        /// -1 means there is no earlier sample, so the first call only records the height.
        /// </summary>
        private float lastHeight = -1f;

        public void Update()
        {
            VRMeetingAvatarManager manager = VRMeetingAvatarManager.instance;
            if (manager == null || manager.IsSitPoseDetected || manager.HMDHeightAdjuster == null) {
                stillTime = 0f;
                return;
            }
            float height = manager.HMDHeightAdjuster.UnscaledCalibratedHmdHeight;
            // The 2 cm tolerance is measured per call, so a slow drift still counts as standing
            // still.
            if (lastHeight >= 0f && UnityEngine.Mathf.Abs(height - lastHeight) < StillHeightRange) {
                stillTime += UnityEngine.Time.deltaTime;
            } else {
                stillTime = 0f;
            }
            lastHeight = height;
            if (stillTime >= StillTimeToCalibrate) {
                manager.CalibrateAtStandPose();
                stillTime = 0f;
            }
        }
    }
}
