/*
 * Switches the avatar between sitting and its default pose from the headset height above the
 * avatar's root. Each update it skips when unset, when sitting is disabled, or during either idle
 * state, then compares the headset height with the midpoint of the stand and sit heights. It
 * writes AvatarPoseState only on a change, logging first when visualization is on.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>
    /// Detects the user sitting down or standing up from the headset height (when the sitting pose is enabled): below
    /// the middle between the avatar's sit and stand head heights the avatar sits, above it the default pose returns.
    /// Idle poses are left to the state modifier.
    /// </summary>
    public class LanneVoPoseDetector : MonoBehaviour
    {
        private LanneVoController avatarController;
        private LanneVoPoseModifier poseModifier;
        private bool isVisualizing;

        public void Init(LanneVoController avatarController, LanneVoPoseModifier poseModifier)
        {
            this.avatarController = avatarController;
            this.poseModifier = poseModifier;
        }

        public void TogglePoseDetectVisualization(bool isActive)
        {
            isVisualizing = isActive;
        }

        private void Update()
        {
            if (avatarController == null || avatarController.OriginHmd == null || !LanneVoManager.instance.IsEnableSittingPose)
            {
                return;
            }
            var state = avatarController.AvatarPoseState;
            // Idle states belong to the state modifier, so the detector must not overwrite them.
            if (state == AvatarPoseState.StandIdleState || state == AvatarPoseState.SitIdleState)
            {
                return;
            }
            var data = avatarController.AvatarData;
            float hmdHeight = avatarController.OriginHmd.position.y - transform.position.y;
            // Example: Height 1.7 and SitHeight 1.2 give 1.45; a headset 1.3 above the root
            // requests SitState.
            float threshold = (data.Height + data.SitHeight) * 0.5f;
            AvatarPoseState wanted = hmdHeight < threshold ? AvatarPoseState.SitState : poseModifier.DefaultState;
            // Writing only on change avoids re-entering the current state every frame.
            if (wanted != state)
            {
                if (isVisualizing)
                {
                    Debug.Log("[LanneVoPoseDetector] HMD height " + hmdHeight + " -> " + wanted);
                }
                avatarController.AvatarPoseState = wanted;
            }
        }
    }
}
