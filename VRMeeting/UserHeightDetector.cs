/*
 * Is not a MonoBehaviour, so its Update must be called from outside, once per frame. Each call
 * checks the calibrated headset height against an inclusive window of 0.5 to 2.5. When
 * visualization is switched on, the call also stretches a debug object to that height.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Watches the headset height above the rig: a height out of the range a standing or sitting person can have means
    /// the headset's floor is wrong and the user must calibrate again.
    /// </summary>
    public class UserHeightDetector
    {
        private static readonly float MinValidHeight = 0.5f;
        private static readonly float MaxValidHeight = 2.5f;

        private GameObject visualization;

        public bool IsCurrentHeightValid { get; private set; } = true;

        public void Update()
        {
            VRMeetingAvatarManager manager = VRMeetingAvatarManager.instance;
            // Until the avatar manager, its height adjuster and the head camera all exist, the
            // previous result stays in place, and it starts as true.
            if (manager == null || manager.HMDHeightAdjuster == null || CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj == null) {
                return;
            }
            float height = manager.HMDHeightAdjuster.UnscaledCalibratedHmdHeight;
            // Both bounds are inclusive: 0.5 and 2.5 pass, while 0.49 fails.
            IsCurrentHeightValid = height >= MinValidHeight && height <= MaxValidHeight;
            if (visualization != null) {
                // Width and depth stay at 0.05, while the y scale equals the measured height.
                visualization.transform.localScale = new Vector3(0.05f, height, 0.05f);
            }
        }

        public void ToggleHeightDetectVisualization(bool isActive)
        {
            if (isActive && visualization == null) {
                visualization = new GameObject("UserHeightDetection");
            } else if (!isActive && visualization != null) {
                Object.Destroy(visualization);
                visualization = null;
            }
        }
    }
}
