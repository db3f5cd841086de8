using UnityEngine;

namespace LanneVo
{
    /// <summary>Hand gestures and controller-driven finger poses, given to the animator's hand layers.</summary>
    public class LanneVoGestureController
    {
        private readonly Animator animator;
        private readonly LanneVoAnimationController animationController;
        private GestureType leftGesture;
        private GestureType rightGesture;
        private ControllerPose leftControllerPose;
        private ControllerPose rightControllerPose;

        public LanneVoGestureController(Animator animator, LanneVoAnimationController animationController)
        {
            this.animator = animator;
            this.animationController = animationController;
        }

        public GestureType LeftGesture
        {
            get => leftGesture;
            set
            {
                leftGesture = value;
                animationController.SetInteger("LeftGesture", (int)value);
            }
        }

        public GestureType RightGesture
        {
            get => rightGesture;
            set
            {
                rightGesture = value;
                animationController.SetInteger("RightGesture", (int)value);
            }
        }

        public ControllerPose LeftControllerPose
        {
            get => leftControllerPose;
            set
            {
                leftControllerPose = value;
                SetControllerPose("Left", value);
            }
        }

        public ControllerPose RightControllerPose
        {
            get => rightControllerPose;
            set
            {
                rightControllerPose = value;
                SetControllerPose("Right", value);
            }
        }

        private void SetControllerPose(string side, ControllerPose pose)
        {
            animationController.SetFloat(side + "Trigger", pose.triggerValue);
            animationController.SetBool(side + "Grip", pose.isGripPressed);
            animationController.SetBool(side + "TouchPad", pose.isTouchPadTouched);
        }
    }
}
