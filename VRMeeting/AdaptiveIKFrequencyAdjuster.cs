/*
 * Each frame measures how far this avatar is from the headset camera, turns that distance into a
 * frame interval, and enables the avatar's IK execution component only on frames that are a
 * multiple of the interval. SetAvatar must be called first. Until then, or while the HMD camera is
 * missing, Update returns early and the IK component keeps its last enabled state.
 */
using CommonComponent;
using LanneVo;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Solves an avatar's IK less often the farther it is from the viewer: every frame near by, every second frame
    /// in the middle distance, every fourth frame far away.
    /// </summary>
    public class AdaptiveIKFrequencyAdjuster : MonoBehaviour
    {
        private static readonly float NearDistance = 3.0f;
        private static readonly float FarDistance = 8.0f;

        private LanneVoController avatarController;
        private int frameCount;

        public int FrameInterval { get; private set; } = 1;

        public void SetAvatar(LanneVoController avatarController)
        {
            this.avatarController = avatarController;
        }

        private void Update()
        {
            if (avatarController == null || avatarController.IkComponentExecutionOrder == null || VRSystem.instance == null || VRSystem.instance.HmdManager.CameraHeadObj == null) {
                return;
            }
            float distance = Vector3.Distance(VRSystem.instance.HmdManager.CameraHeadObj.transform.position, transform.position);
            // For example, 5 units away gives 2, so IK runs on every second frame; exactly 3
            // counts as middle and exactly 8 as far.
            FrameInterval = distance < NearDistance ? 1 : (distance < FarDistance ? 2 : 4);
            frameCount++;
            avatarController.IkComponentExecutionOrder.enabled = (frameCount % FrameInterval) == 0;
        }
    }
}
