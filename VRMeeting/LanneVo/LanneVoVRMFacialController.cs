/*
 * Sets a VRM avatar's blink and open-mouth blend shapes on every update from the clock and the
 * inherited speaking flag, and does nothing while no proxy was found.
 */
using UnityEngine;
using VRM;

namespace LanneVo
{
    /// <summary>VRM faces: blinks and the talking mouth through the model's blend shape proxy.</summary>
    public class LanneVoVRMFacialController : LanneVoFacialController
    {
        private const float BlinkPeriod = 4f;
        private const float BlinkDuration = 0.15f;
        private VRMBlendShapeProxy proxy;

        public override void Initialize(LanneVoController avatarController)
        {
            base.Initialize(avatarController);
            proxy = avatarController.GetComponentInChildren<VRMBlendShapeProxy>();
        }

        public override void UpdateController()
        {
            if (proxy == null)
            {
                return;
            }
            // Blink is full for the first 0.15 s of every 4 s cycle: at Time.time 8.1 the
            // remainder is 0.1, so the weight is 1; at 9.0 the remainder is 1.0, so it is 0.
            proxy.ImmediatelySetValue(BlendShapePreset.Blink, Time.time % BlinkPeriod < BlinkDuration ? 1f : 0f);
            proxy.ImmediatelySetValue(BlendShapePreset.A, isSpeaking ? 0.6f : 0f);
        }
    }
}
