/*
 * Base of the avatar's pose states. Entering a state records the time and crossfades the Base
 * Layer to the state's animator state; LerpProgress then rises from 0 to 1 over 0.3 seconds.
 * Subclasses choose the state name, arm constraints and whether inputs are replaced.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>
    /// A body pose of the avatar: the animator state it plays, whether the avatar follows the devices or replaced
    /// inputs, and whether the arms are kept out of the body. LerpProgress goes from 0 to 1 over the blend time after entering.
    /// </summary>
    public abstract class LanneVoBasePoseState : BaseState
    {
        private const float BlendTime = 0.3f;
        private float enterTime;

        /// <summary>
        /// The state manager must be a LanneVoPoseModifier; any other manager makes this cast
        /// throw.
        /// </summary>
        protected LanneVoPoseModifier PoseModifier => (LanneVoPoseModifier)stateManager;

        /// <summary>
        /// Example: entered at 10.0 s, at 10.15 s this gives 0.5, and from 10.3 s on it stays 1.
        /// </summary>
        public float LerpProgress => Mathf.Clamp01((Time.time - enterTime) / BlendTime);
        public virtual bool IsApplyLeftArmConstraint => true;
        public virtual bool IsApplyRightArmConstraint => true;

        /// <summary>The animator state (Base Layer) of this pose.</summary>
        protected abstract string AnimatorState { get; }

        public override void EnterState()
        {
            enterTime = Time.time;
            var animator = PoseModifier.AvatarController.Animator;
            if (animator != null)
            {
                // Prefixing the layer name makes the state path explicit, e.g. "Base
                // Layer.SitIdle".
                animator.CrossFade("Base Layer." + AnimatorState, BlendTime);
            }
        }

        /// <summary>Puts the replaced inputs where the avatar's head and hands are now, so an idle pose starts from the current pose.</summary>
        protected void FreezeReplacedInputsAtCurrentPose()
        {
            var controller = PoseModifier.AvatarController;
            // Copies the current final head and hand poses, so this must run before the avatar
            // switches to the replaced inputs.
            controller.ReplacedHmd.SetPositionAndRotation(controller.FinalHmd.position, controller.FinalHmd.rotation);
            controller.ReplacedLeftController.SetPositionAndRotation(controller.FinalLeftController.position, controller.FinalLeftController.rotation);
            controller.ReplacedRightController.SetPositionAndRotation(controller.FinalRightController.position, controller.FinalRightController.rotation);
        }
    }
}
