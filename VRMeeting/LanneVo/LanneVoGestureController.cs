/*
 * Turns gestures and controller input into animator parameters for the hand layers. Gesture
 * setters write integer parameters, and controller poses write a trigger float and grip and
 * touch-pad bools, all through the animation controller. Every property is write-only.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Hand gestures and controller-driven finger poses, given to the animator's hand layers.</summary>
    public class LanneVoGestureController
    {
        private readonly Animator animator;
        private readonly LanneVoAnimationController animationController;

        public LanneVoGestureController(Animator animator, LanneVoAnimationController animationController)
        {
            this.animator = animator;
            this.animationController = animationController;
        }

        public GestureType LeftGesture
        {
            set
            {
                // The enum cast means aliases such as Normal write the same integer as Default.
                animationController.SetInteger("LeftGesture", (int)value);
            }
        }

        public GestureType RightGesture
        {
            set
            {
                animationController.SetInteger("RightGesture", (int)value);
            }
        }

        public ControllerPose LeftControllerPose
        {
            set
            {
                SetControllerPose("Left", value);
            }
        }

        public ControllerPose RightControllerPose
        {
            set
            {
                SetControllerPose("Right", value);
            }
        }

        /// <summary>
        /// Parameter names are built from the side, e.g. "Left" gives LeftTrigger, LeftGrip and
        /// LeftTouchPad.
        /// </summary>
        private void SetControllerPose(string side, ControllerPose pose)
        {
            animationController.SetFloat(side + "Trigger", pose.triggerValue);
            animationController.SetBool(side + "Grip", pose.isGripPressed);
            animationController.SetBool(side + "TouchPad", pose.isTouchPadTouched);
        }
    }
}
