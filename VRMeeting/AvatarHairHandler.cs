/*
 * StartTeleporting switches the dynamic bone off and starts a countdown. Update counts it down
 * each frame and switches the bone back on when the countdown runs out.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Keeps an avatar's hair springs still while the avatar is moved by a teleport or the platform: the dynamic bone
    /// is switched off when the move starts and back on a short while after the last move.
    /// </summary>
    public class AvatarHairHandler : MonoBehaviour
    {
        private static readonly float TeleportSettleTime = 0.2f;

        private DynamicBone dynamicBone;
        private float settleTimeLeft;

        public void Initialize(DynamicBone dynamicBone)
        {
            this.dynamicBone = dynamicBone;
            // Clears any running countdown but does not switch a disabled bone back on.
            settleTimeLeft = 0f;
        }

        public void StartTeleporting()
        {
            if (dynamicBone == null) {
                return;
            }
            dynamicBone.enabled = false;
            // Each call restarts the 0.2 s countdown, so calls at 0 s and 0.15 s turn the bone
            // back on at about 0.35 s.
            settleTimeLeft = TeleportSettleTime;
        }

        private void Update()
        {
            if (dynamicBone == null || settleTimeLeft <= 0f) {
                return;
            }
            settleTimeLeft -= Time.deltaTime;
            if (settleTimeLeft <= 0f) {
                dynamicBone.enabled = true;
            }
        }
    }
}
