/*
 * Drives an avatar's body pose through a set of pose states and adds corrections that run around
 * the IK solve. Init must run after RecordHandToPelvisTransform, because it turns the recorded
 * pelvis-to-hand relation into a pelvis-relative pose for the left controller. Init then creates
 * the helper controllers and the target input transforms. It also registers callbacks on the IK
 * solver, the limb mapping and the input modifier, which later run on every update. The callbacks
 * push arms out of body cylinders, clamp hand reach and wrist rotation, keep feet on the ground
 * and limit head tilt. They read per-hand flags and the current state, so changing a flag takes
 * effect on the next update without re-registering.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;
using itseez3d;
using Object = UnityEngine.Object;


namespace LanneVo
{
    /// <summary>
    /// Class responsible for forcing joint target on the model. 
    /// </summary>
    public class LanneVoPoseModifier : BaseStateManager
    {
        /// <summary>
        /// Read by the wrist rotation-limit callback after every IK solve; while false, the left
        /// wrist's RotationLimitAngle is not applied at all that frame.
        /// </summary>
        public bool IsApplyLeftHandLimit
        {
            get
            {
                return applyLeftHandLimit;
            }
            set
            {
                applyLeftHandLimit = value;
            }
        }

        /// <summary>
        /// Same as the left-hand flag, for the right wrist's rotation limit.
        /// </summary>
        public bool IsApplyRightHandLimit
        {
            get
            {
                return applyRightHandLimit;
            }
            set
            {
                applyRightHandLimit = value;
            }
        }

        /// <summary>
        /// When true, the foot adjuster corrects toe and heel toward their recorded rest heights in
        /// both directions, pulling feet down as well as up; when false it only lifts them when
        /// they sink below rest height.
        /// </summary>
        public bool IsForceFeetStickOntoGround
        {
            get { return isForceFeetStickOntoGround; }
            set { isForceFeetStickOntoGround = value; }
        }

        // Helpers
        LanneVoController avatarController;
        /// <summary>
        /// Assigned by both RecordHandToPelvisTransform and Init; almost every callback here reads
        /// it, so it must be set before any of them runs.
        /// </summary>
        public LanneVoController AvatarController
        {
            get { return avatarController; }
        }

        LanneVoIK ik;
        public LanneVoIK IK
        {
            get { return ik; }
        }

        LanneVoAnimationController animationController;
        public LanneVoAnimationController AnimationController
        {
            get { return animationController; }
        }

        LanneVoTalkingAnimationController talkingController;
        public LanneVoTalkingAnimationController TalkingAnimationController
        {
            get { return talkingController; }
        }

        LanneVoGestureController gestureController;
        public LanneVoGestureController GestureController
        {
            get { return gestureController; }
        }

        ArmPoseAbnormalDetector armPoseAbnormalDetector;
        public ArmPoseAbnormalDetector PoseAbnormalDetector
        {
            get { return armPoseAbnormalDetector; }
        }

        LanneVoChairContainer chairContainer;
        public LanneVoChairContainer ChairContainer
        {
            get { return chairContainer; }
        }

        /// <summary>
        /// Source of every bone lookup; like avatarController it is assigned in both
        /// RecordHandToPelvisTransform and Init.
        /// </summary>
        Animator animator;

        // Input transforms struct
        public struct InputTransforms
        {
            public Transform hmd;
            public Transform leftController;
            public Transform rightController;
        }
        /// <summary>
        /// Parentless root created in Init for the three target transforms; OnDestroy destroys it,
        /// which also removes its children.
        /// </summary>
        Transform targetInputTransformsRoot;
        /// <summary>
        /// Holds null transforms until Init replaces it with the created ones.
        /// </summary>
        InputTransforms targetInputTransforms = new InputTransforms();
        /// <summary>
        /// The struct is returned by value, but its members are Transform references, so callers
        /// move the same objects this class created.
        /// </summary>
        public InputTransforms TargetInputTransforms { get { return targetInputTransforms; } }

        /// <summary>
        /// True only for remote avatars; the local avatar keeps its own sitting height.
        /// </summary>
        public bool IsFixSitPoseHeight { get { return !avatarController.IsLocal; } }
        /// <summary>
        /// Set at the very start of OnDestroy, before the current state's ExitState runs, so exit
        /// code can tell teardown apart from a normal state switch.
        /// </summary>
        public bool IsOnDestroy { get { return isOnDestroy; } }

        // Variables for detecting controllers to pelvis position
        Transform pelvisBone;
        /// <summary>
        /// The controller values are computed once in Init from the leftHandToPelvis values, and
        /// SetLeftHandFreezedPosition applies them to the current pelvis each time it is called.
        /// </summary>
        Vector3 leftControllerToPelvisPos;
        Quaternion leftControllerToPelvisRot;
        Vector3 leftHandToPelvisPos;
        Quaternion leftHandToPelvisRot;

        /// <summary>
        /// Adjusts height curve used for calculating head modifier.
        /// </summary>
        [SerializeField]
        AnimationCurve headHeightCurve;
        /// <summary>
        /// Any serialized value is overwritten in Init with a fixed four-key curve.
        /// </summary>
        public AnimationCurve HeadHeightCurve
        {
            get { return headHeightCurve; }
        }

        [SerializeField]
        float moveBackFactorStand;

        [SerializeField]
        float moveBackFactorCrouch;

        /// <summary>
        /// The stand and crouch factors are serialized values exposed read-only; nothing in this
        /// class changes them.
        /// </summary>
        public float MoveBackFactorStand
        {
            get
            {
                return moveBackFactorStand;
            }
        }

        public float MoveBackFactorCrouch
        {
            get
            {
                return moveBackFactorCrouch;
            }
        }

        /// <summary>
        /// Requires a current state; it is read from the active state, so it changes whenever
        /// SetState switches states.
        /// </summary>
        public float StateLerpProgress
        {
            get
            {
                return (curState as LanneVoBasePoseState).LerpProgress;
            }
        }

        #region States
        /// <summary>
        /// Each state is added as a component on this GameObject and stored at the index equal to
        /// its AvatarPoseState value. The array size of 5 must match the number of states added.
        /// </summary>
        public override void InitStates()
        {
            // Setup states
            states = new BaseState[5];

            states[(int)AvatarPoseState.FreeState] = gameObject.AddComponent<LanneVoFreePoseState>();
            states[(int)AvatarPoseState.StandIdleState] = gameObject.AddComponent<LanneVoStandIdlePoseState>();
            states[(int)AvatarPoseState.LeftHandFreezeState] = gameObject.AddComponent<LanneVoLeftHandFreezeState>();
            states[(int)AvatarPoseState.SitState] = gameObject.AddComponent<LanneVoSitPoseState>();
            states[(int)AvatarPoseState.SitIdleState] = gameObject.AddComponent<LanneVoSitIdlePoseState>();
               

           
            // Each state receives its own index, which matches the int that SetState passes to the
            // base class.
            for (int i = 0; i < states.Length; i++)
                states[i].Init(this, i);
        }

        /// <summary>
        /// Invoked by SetState before the base switch, once for every request, including one that
        /// names the current state again.
        /// </summary>
        private Action<AvatarPoseState> onAvatarPoseStateChangedListeners;
        public Action<AvatarPoseState> OnAvatarPoseStateChangedListeners {
            get {
                return onAvatarPoseStateChangedListeners;
            }
            // The setter combines instead of replacing, so each assignment adds a listener;
            // assigning null leaves the existing listeners in place.
            set {
                onAvatarPoseStateChangedListeners += value;
            }
        }

        /// <summary>
        /// Both hands map to FreeState, Right maps to LeftHandFreezeState, and any other HandMode
        /// falls through to FreeState.
        /// </summary>
        public AvatarPoseState DefaultState
        {
            get
            {
                switch (avatarController.HandMode)
                {
                    case HandMode.Both:
                        return AvatarPoseState.FreeState;
                    case HandMode.Right:
                        return AvatarPoseState.LeftHandFreezeState;
                }

                return AvatarPoseState.FreeState;
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Must be called before Init, which reads the recorded relation; the relation is taken
        /// from whatever pose the skeleton has at the moment of this call.
        /// </summary>
        public void RecordHandToPelvisTransform(LanneVoController avatarController, Animator animator) {
            this.avatarController = avatarController;
            this.animator = animator;

            Transform pelvis = animator.GetBoneTransform(HumanBodyBones.Hips);
            Transform leftHand = animator.GetBoneTransform(HumanBodyBones.LeftHand);

            // Record relation of pelvis to the hand
            leftHandToPelvisPos = pelvis.InverseTransformPoint(leftHand.position);
            // Stores the hand rotation in pelvis space, so pelvis.rotation multiplied by this
            // value gives back the hand's world rotation.
            leftHandToPelvisRot = Quaternion.Inverse(pelvis.rotation) * leftHand.rotation;
        }


        //  Adds position adjuster to the wrist
        float stretchLimitFactor = 1.0f;
        float lockWristFactor = 1.2f;
        /// <summary>
        /// These two flags gate whether InitBodyTrigger registers the cylinder constraints for each
        /// arm.
        /// </summary>
        bool isRightHandConstrainEnabled = true;
        bool isLeftHandConstrainEnabled = true;
        /// <summary>
        /// Returns at once for the local avatar; for others it needs ik and animator, so it must be
        /// called after Init.
        /// </summary>
        public void InitHandPositionAdjuster()
        {
            if (avatarController.IsLocal)
                return;
                
            InitHandPositionAdjuster(avatarController.LeftHand, HumanBodyBones.LeftUpperArm, HumanBodyBones.LeftLowerArm, HumanBodyBones.LeftHand, ik.solver.leftArm);
            InitHandPositionAdjuster(avatarController.RightHand, HumanBodyBones.RightUpperArm, HumanBodyBones.RightLowerArm, HumanBodyBones.RightHand, ik.solver.rightArm);
            
        }

        /// <summary>
        /// Each flag switches one sample point of the arm-versus-body constraint: upper-arm
        /// midpoint, forearm child bone, forearm three-quarter point, wrist and palm.
        /// </summary>
        bool isUpperMidArmConstrainApplied = true;
        bool isForeMidArmConstrainApplied = true;
        bool isForeThreeQuatersArmConstrainApplied = true;
        bool isHandConstrainApplied = true;
        bool isPalmConstrainApplied = true;
        /// <summary>
        /// Builds elliptical cylinders around the head, chest and leg segments from the pose at
        /// call time, then registers arm constraints that test against all of them. The head and
        /// chest cylinders need a neck bone, but the leg bones are used without null checks.
        /// </summary>
        private void InitBodyTrigger() {
            List<EllipticalCylinder> cylinders = new List<EllipticalCylinder>();

            Transform head = animator.GetBoneTransform(HumanBodyBones.Head);
            Transform neck = animator.GetBoneTransform(HumanBodyBones.Neck);
            Transform chest = animator.GetBoneTransform(HumanBodyBones.Chest);
            Transform hips = animator.GetBoneTransform(HumanBodyBones.Hips);

            Transform leftUpperLeg = animator.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
            Transform rightUpperLeg = animator.GetBoneTransform(HumanBodyBones.RightUpperLeg);

            Transform leftLowerLeg = animator.GetBoneTransform(HumanBodyBones.LeftLowerLeg);
            Transform rightLowerLeg = animator.GetBoneTransform(HumanBodyBones.RightLowerLeg);

            Transform leftFoot = animator.GetBoneTransform(HumanBodyBones.LeftFoot);
            Transform rightFoot = animator.GetBoneTransform(HumanBodyBones.RightFoot);

            // Head
            if (neck != null) {
                EllipticalCylinder headCylinder = head.gameObject.AddComponent<EllipticalCylinder>();
                headCylinder.A = 0.1f;
                headCylinder.B = 0.1f;
                // Height is 2.4 times the head-to-neck distance, and the axis follows the head's
                // offset from its parent.
                headCylinder.Height = 2.4f * Vector3.Distance(head.position, neck.position);
                Vector3 headAxis = head.localPosition;
                // The axis goes along the largest component of the offset; for example, a
                // localPosition of (0, 0.09, 0.01) picks yPos. On an exact tie no branch matches
                // and AxisDirection keeps its prior value.
                if (Mathf.Abs(headAxis.x) > Mathf.Abs(headAxis.y) && Mathf.Abs(headAxis.x) > Mathf.Abs(headAxis.z))
                    headCylinder.AxisDirection = (headAxis.x < 0) ? EllipticalCylinder.Direction.xNeg : EllipticalCylinder.Direction.xPos;
                if (Mathf.Abs(headAxis.y) > Mathf.Abs(headAxis.x) && Mathf.Abs(headAxis.y) > Mathf.Abs(headAxis.z))
                    headCylinder.AxisDirection = (headAxis.y < 0) ? EllipticalCylinder.Direction.yNeg : EllipticalCylinder.Direction.yPos;
                if (Mathf.Abs(headAxis.z) > Mathf.Abs(headAxis.x) && Mathf.Abs(headAxis.z) > Mathf.Abs(headAxis.y))
                    headCylinder.AxisDirection = (headAxis.z < 0) ? EllipticalCylinder.Direction.zNeg : EllipticalCylinder.Direction.zPos;
                cylinders.Add(headCylinder);
            }

            // Chest
            if (neck != null && chest != null) {
                EllipticalCylinder chestCylinder = chest.gameObject.AddComponent<EllipticalCylinder>();
                // Forced collision detection uses narrower radii (0.12 by 0.14 instead of 0.18 by
                // 0.15). The height is 1.5 times the neck-to-hips distance, so hips must exist
                // too.
                if (avatarController.IsForcedBodyCollisionDetection) {
                    chestCylinder.A = 0.12f;
                    chestCylinder.B = 0.14f;
                }
                else {
                    chestCylinder.A = 0.18f;
                    chestCylinder.B = 0.15f;
                }
                chestCylinder.Height = 1.5f * Vector3.Distance(neck.position, hips.position);
                Vector3 chestAxis = neck.localPosition;
                if (Mathf.Abs(chestAxis.x) > Mathf.Abs(chestAxis.y) && Mathf.Abs(chestAxis.x) > Mathf.Abs(chestAxis.z))
                    chestCylinder.AxisDirection = (chestAxis.x < 0) ? EllipticalCylinder.Direction.xNeg : EllipticalCylinder.Direction.xPos;
                if (Mathf.Abs(chestAxis.y) > Mathf.Abs(chestAxis.x) && Mathf.Abs(chestAxis.y) > Mathf.Abs(chestAxis.z))
                    chestCylinder.AxisDirection = (chestAxis.y < 0) ? EllipticalCylinder.Direction.yNeg : EllipticalCylinder.Direction.yPos;
                if (Mathf.Abs(chestAxis.z) > Mathf.Abs(chestAxis.x) && Mathf.Abs(chestAxis.z) > Mathf.Abs(chestAxis.y))
                    chestCylinder.AxisDirection = (chestAxis.z < 0) ? EllipticalCylinder.Direction.zNeg : EllipticalCylinder.Direction.zPos;
                cylinders.Add(chestCylinder);
            }

            // LeftUpperLeg
            EllipticalCylinder leftUpperLegCylinder = leftUpperLeg.gameObject.AddComponent<EllipticalCylinder>();
            leftUpperLegCylinder.A = 0.1f;
            leftUpperLegCylinder.B = 0.1f;
            leftUpperLegCylinder.Height = Vector3.Distance(leftUpperLeg.position, leftLowerLeg.position);
            // The axis here comes from the knee's position in the upper leg's own space, so the
            // cylinder follows the segment toward the next joint, and its height equals that
            // segment's length.
            Vector3 leftUpperLegAxis = leftUpperLeg.InverseTransformPoint(leftLowerLeg.position);
            if (Mathf.Abs(leftUpperLegAxis.x) > Mathf.Abs(leftUpperLegAxis.y) && Mathf.Abs(leftUpperLegAxis.x) > Mathf.Abs(leftUpperLegAxis.z))
                leftUpperLegCylinder.AxisDirection = (leftUpperLegAxis.x < 0) ? EllipticalCylinder.Direction.xNeg : EllipticalCylinder.Direction.xPos;
            if (Mathf.Abs(leftUpperLegAxis.y) > Mathf.Abs(leftUpperLegAxis.x) && Mathf.Abs(leftUpperLegAxis.y) > Mathf.Abs(leftUpperLegAxis.z))
                leftUpperLegCylinder.AxisDirection = (leftUpperLegAxis.y < 0) ? EllipticalCylinder.Direction.yNeg : EllipticalCylinder.Direction.yPos;
            if (Mathf.Abs(leftUpperLegAxis.z) > Mathf.Abs(leftUpperLegAxis.x) && Mathf.Abs(leftUpperLegAxis.z) > Mathf.Abs(leftUpperLegAxis.y))
                leftUpperLegCylinder.AxisDirection = (leftUpperLegAxis.z < 0) ? EllipticalCylinder.Direction.zNeg : EllipticalCylinder.Direction.zPos;
            // Shift the cylinder towards inside a bit
            leftUpperLegCylinder.ShiftAlongDirection = -0.2f;
            cylinders.Add(leftUpperLegCylinder);

            // RightUpperLeg
            EllipticalCylinder rightUpperLegCylinder = rightUpperLeg.gameObject.AddComponent<EllipticalCylinder>();
            rightUpperLegCylinder.A = 0.1f;
            rightUpperLegCylinder.B = 0.1f;
            rightUpperLegCylinder.Height = Vector3.Distance(rightUpperLeg.position, rightLowerLeg.position);
            Vector3 rightUpperLegAxis = rightUpperLeg.InverseTransformPoint(rightLowerLeg.position);
            if (Mathf.Abs(rightUpperLegAxis.x) > Mathf.Abs(rightUpperLegAxis.y) && Mathf.Abs(rightUpperLegAxis.x) > Mathf.Abs(rightUpperLegAxis.z))
                rightUpperLegCylinder.AxisDirection = (rightUpperLegAxis.x < 0) ? EllipticalCylinder.Direction.xNeg : EllipticalCylinder.Direction.xPos;
            if (Mathf.Abs(rightUpperLegAxis.y) > Mathf.Abs(rightUpperLegAxis.x) && Mathf.Abs(rightUpperLegAxis.y) > Mathf.Abs(rightUpperLegAxis.z))
                rightUpperLegCylinder.AxisDirection = (rightUpperLegAxis.y < 0) ? EllipticalCylinder.Direction.yNeg : EllipticalCylinder.Direction.yPos;
            if (Mathf.Abs(rightUpperLegAxis.z) > Mathf.Abs(rightUpperLegAxis.x) && Mathf.Abs(rightUpperLegAxis.z) > Mathf.Abs(rightUpperLegAxis.y))
                rightUpperLegCylinder.AxisDirection = (rightUpperLegAxis.z < 0) ? EllipticalCylinder.Direction.zNeg : EllipticalCylinder.Direction.zPos;
            rightUpperLegCylinder.ShiftAlongDirection = -0.2f;
            cylinders.Add(rightUpperLegCylinder);

            // LeftLowerLeg
            EllipticalCylinder leftLowerLegCylinder = leftLowerLeg.gameObject.AddComponent<EllipticalCylinder>();
            leftLowerLegCylinder.A = 0.08f;
            leftLowerLegCylinder.B = 0.08f;
            leftLowerLegCylinder.Height = Vector3.Distance(leftFoot.position, leftLowerLeg.position);
            // The lower-leg cylinders are thinner (0.08) and run from the knee bone toward the
            // foot; they use the same -0.2 shift as the thighs.
            Vector3 leftLowerLegAxis = leftLowerLeg.InverseTransformPoint(leftFoot.position);
            if (Mathf.Abs(leftLowerLegAxis.x) > Mathf.Abs(leftLowerLegAxis.y) && Mathf.Abs(leftLowerLegAxis.x) > Mathf.Abs(leftLowerLegAxis.z))
                leftLowerLegCylinder.AxisDirection = (leftLowerLegAxis.x < 0) ? EllipticalCylinder.Direction.xNeg : EllipticalCylinder.Direction.xPos;
            if (Mathf.Abs(leftLowerLegAxis.y) > Mathf.Abs(leftLowerLegAxis.x) && Mathf.Abs(leftLowerLegAxis.y) > Mathf.Abs(leftLowerLegAxis.z))
                leftLowerLegCylinder.AxisDirection = (leftLowerLegAxis.y < 0) ? EllipticalCylinder.Direction.yNeg : EllipticalCylinder.Direction.yPos;
            if (Mathf.Abs(leftLowerLegAxis.z) > Mathf.Abs(leftLowerLegAxis.x) && Mathf.Abs(leftLowerLegAxis.z) > Mathf.Abs(leftLowerLegAxis.y))
                leftLowerLegCylinder.AxisDirection = (leftLowerLegAxis.z < 0) ? EllipticalCylinder.Direction.zNeg : EllipticalCylinder.Direction.zPos;
            leftLowerLegCylinder.ShiftAlongDirection = -0.2f;
            cylinders.Add(leftLowerLegCylinder);

            // RightLowerLeg
            EllipticalCylinder rightLowerLegCylinder = rightLowerLeg.gameObject.AddComponent<EllipticalCylinder>();
            rightLowerLegCylinder.A = 0.08f;
            rightLowerLegCylinder.B = 0.08f;
            rightLowerLegCylinder.Height = Vector3.Distance(rightFoot.position, rightLowerLeg.position);
            Vector3 rightLowerLegAxis = rightLowerLeg.InverseTransformPoint(rightFoot.position);
            if (Mathf.Abs(rightLowerLegAxis.x) > Mathf.Abs(rightLowerLegAxis.y) && Mathf.Abs(rightLowerLegAxis.x) > Mathf.Abs(rightLowerLegAxis.z))
                rightLowerLegCylinder.AxisDirection = (rightLowerLegAxis.x < 0) ? EllipticalCylinder.Direction.xNeg : EllipticalCylinder.Direction.xPos;
            if (Mathf.Abs(rightLowerLegAxis.y) > Mathf.Abs(rightLowerLegAxis.x) && Mathf.Abs(rightLowerLegAxis.y) > Mathf.Abs(rightLowerLegAxis.z))
                rightLowerLegCylinder.AxisDirection = (rightLowerLegAxis.y < 0) ? EllipticalCylinder.Direction.yNeg : EllipticalCylinder.Direction.yPos;
            if (Mathf.Abs(rightLowerLegAxis.z) > Mathf.Abs(rightLowerLegAxis.x) && Mathf.Abs(rightLowerLegAxis.z) > Mathf.Abs(rightLowerLegAxis.y))
                rightLowerLegCylinder.AxisDirection = (rightLowerLegAxis.z < 0) ? EllipticalCylinder.Direction.zNeg : EllipticalCylinder.Direction.zPos;
            rightLowerLegCylinder.ShiftAlongDirection = -0.2f;
            cylinders.Add(rightLowerLegCylinder);


            // Registered after all six cylinders are in the list, which the callbacks capture, so
            // each arm is tested against every cylinder.
            if (isRightHandConstrainEnabled) {
                ApplyArmConstrains(HumanBodyBones.RightShoulder, HumanBodyBones.RightUpperArm, HumanBodyBones.RightLowerArm, HumanBodyBones.RightHand, HumanBodyBones.RightMiddleDistal, 
                    avatarController.RightHand, cylinders);
            }

            if (isLeftHandConstrainEnabled) {
               ApplyArmConstrains(HumanBodyBones.LeftShoulder, HumanBodyBones.LeftUpperArm, HumanBodyBones.LeftLowerArm, HumanBodyBones.LeftHand, HumanBodyBones.LeftMiddleDistal, 
                    avatarController.LeftHand, cylinders);
            }
        }

        /// <summary>
        /// Registers a closure on the IK solver's OnPostUpdate, so it runs after every solve. It
        /// rotates the upper arm and then the forearm so that sampled arm points leave the body
        /// cylinders. The forearm's first child is taken as a mid-forearm point, so the forearm
        /// bone must have at least one child.
        /// </summary>
        private void ApplyArmConstrains(HumanBodyBones shoulder, HumanBodyBones upperArm, HumanBodyBones lowerArm, HumanBodyBones hand, HumanBodyBones middleDistal, Transform handTarget, List<EllipticalCylinder> cylinders) {
            Transform foreArmBone = animator.GetBoneTransform(lowerArm);
            Transform upperArmBone = animator.GetBoneTransform(upperArm);
            Transform shoulderBone = animator.GetBoneTransform(shoulder);
            Transform foresubArmBone = foreArmBone.GetChild(0);
            Transform handBone = animator.GetBoneTransform(hand);
            Transform middleDistalBone = animator.GetBoneTransform(middleDistal);

            // These locals live on in the closure between frames. While the constraint is off,
            // availableTimeStamp tracks the current time; while it is on, unavailableTimeStamp
            // does.
            float availableTimeStamp = 0f;
            float unavailableTimeStamp = 0f;

            float blendWeight = 1f;
            float lerpTime = 0.075f;

            ik.solver.OnPostUpdate += () =>
            {
                var poseState = curState as LanneVoBasePoseState;
                if ((hand == HumanBodyBones.LeftHand && !poseState.IsApplyLeftArmConstraint) || (hand == HumanBodyBones.RightHand && !poseState.IsApplyRightArmConstraint))
                {
                    availableTimeStamp = Time.realtimeSinceStartup;
                    // The weight fades out over lerpTime after the state stops allowing the
                    // constraint. For example, 30 ms after it switches off the weight is 1 -
                    // 0.03/0.075 = 0.6. Real time is used, so time scale does not change the fade.
                    blendWeight = 1f - Mathf.Clamp01((Time.realtimeSinceStartup - unavailableTimeStamp) / lerpTime);
                }
                else
                {
                    unavailableTimeStamp = Time.realtimeSinceStartup;
                    // The weight fades in the same way: 30 ms after the state allows the
                    // constraint, the weight is 0.4, and it reaches 1 after 75 ms.
                    blendWeight = Mathf.Clamp01((Time.realtimeSinceStartup - availableTimeStamp) / lerpTime);
                }


                // Don't add the constraint if blendWeight is 0
                if (blendWeight == 0f)
                    return;

                // Upper mid arm constraint
                if (isUpperMidArmConstrainApplied) {
                    // The upper arm is corrected first, using the shoulder-elbow midpoint. The
                    // later forearm checks read bone positions again, so they see the already
                    // rotated upper arm.
                    foreach (EllipticalCylinder cylinder in cylinders) {

                        MoveOutofCylinder(
                            blendWeight,
                            (foreArmBone.position + upperArmBone.position) / 2,
                            upperArmBone,
                            cylinder,
                            isZAlwaysPositive);
                    }
                }

                // Move hand towards target
                if (isForceToReachTarget) {
                    MoveToReachTarget(
                        blendWeight, 
                        handTarget.position, 
                        handBone.position,
                        foreArmBone
                        );
                }

                // Fore mid arm constraint
                if (isForeMidArmConstrainApplied) {
                    // The forearm points below all rotate only the forearm. The sample moves from
                    // mid-forearm to the wrist, so each cylinder pass can nudge the lower arm
                    // again.
                    foreach (EllipticalCylinder cylinder in cylinders) {
                        
                        MoveOutofCylinder(
                            blendWeight, 
                            foresubArmBone.position,
                            foreArmBone,
                            cylinder,
                            isZAlwaysPositive);
                    }
                }

                if (isForeThreeQuatersArmConstrainApplied) {
                    foreach (EllipticalCylinder cylinder in cylinders) {
                        MoveOutofCylinder(
                            blendWeight,
                            (handBone.position + foresubArmBone.position) / 2,
                            foreArmBone,
                            cylinder,
                            isZAlwaysPositive);
                    }
                }


                if (isHandConstrainApplied) {
                    foreach (EllipticalCylinder cylinder in cylinders) {
                        MoveOutofCylinder(
                            blendWeight,
                            handBone.position,
                            foreArmBone,
                            cylinder,
                            isZAlwaysPositive);
                    }
                }


                // Palm Constrain
                if (isPalmConstrainApplied && middleDistalBone != null) {
                    // The palm point is the midpoint of wrist and middle-finger distal bone; it is
                    // skipped when the avatar has no such finger bone.
                    foreach (EllipticalCylinder cylinder in cylinders) {
                        MoveOutofCylinder(
                            blendWeight,
                            (handBone.position + middleDistalBone.position) / 2,
                            foreArmBone,
                            cylinder,
                            isZAlwaysPositive);
                    }
                }
            };
        }


        /// <summary>
        /// Maps the point onto the cylinder surface if it lies inside, then rotates parent so the
        /// point swings toward that mapped position, blended by blendWeight. A point outside maps
        /// to itself, which gives an identity rotation and leaves the bone unchanged. Because the
        /// bone pivots, the point moves on an arc rather than straight to the surface. The vis
        /// option places visTrans at the mapped point.
        /// </summary>
        private void MoveOutofCylinder(float blendWeight,  Vector3 targetToMoveOut, Transform parent, EllipticalCylinder cylinder, bool zAlwaysPositive, bool vis = false, Transform visTrans = null) {
            Vector3 mappedTarget = MapTansformOnCylinderSimple(targetToMoveOut, cylinder, zAlwaysPositive);

            Vector3 sourceLocalPos = parent.InverseTransformPoint(targetToMoveOut);
            Vector3 mappedTargetLocalPos = parent.InverseTransformPoint(mappedTarget);
            // Both vectors are in parent space, so the from-to rotation turns the bone's own frame
            // around its pivot.
            Quaternion fromToLocalRotation = Quaternion.FromToRotation(sourceLocalPos, mappedTargetLocalPos);
            Quaternion targetLocalRotation = parent.localRotation * fromToLocalRotation;

            // The result is slerped from the current rotation by blendWeight: a weight of 0.5
            // applies half of the correcting rotation.
            parent.localRotation = Quaternion.Slerp(parent.localRotation, targetLocalRotation, blendWeight);

            if (vis) {
                visTrans.position = mappedTarget;
            }
        }

        /// <summary>
        /// Uses the same pivot-rotation scheme as MoveOutofCylinder. It rotates parent so that
        /// currentTarget, seen from the bone, swings toward targetToReach, blended by blendWeight.
        /// </summary>
        private void MoveToReachTarget(float blendWeight, Vector3 targetToReach, Vector3 currentTarget, Transform parent) {
            Vector3 mappedTargetLocalPos = parent.InverseTransformPoint(targetToReach);
            Quaternion fromToLocalRotation = Quaternion.FromToRotation(parent.InverseTransformPoint(currentTarget), mappedTargetLocalPos);
            Quaternion targetLocalRotation = parent.localRotation * fromToLocalRotation;
            parent.localRotation = Quaternion.Slerp(parent.localRotation, targetLocalRotation, blendWeight);
        }

        

        /// <summary>
        /// Returns the input unchanged when the point is outside, which callers rely on to produce
        /// no rotation.
        /// </summary>
        private Vector3 MapTansformOnCylinderSimple(Vector3 inPosition, EllipticalCylinder cylinder, bool zAlwaysPositive) {
            if (cylinder.Contains(inPosition)) {
                return cylinder.ClosestPointOnSurface(inPosition, 1.005f, zAlwaysPositive);
            }
            return inPosition;
        }

        private bool isZAlwaysPositive;
        private bool isForceToReachTarget;
        private bool isForceFeetStickOntoGround;

        private bool applyLimitFactor = true;

        /// <summary>
        /// Hand pitch relative to the HMD: below 50° the reach extension is off, between 50° and
        /// 75° it grows linearly, and above 75° it is full. For example, 62.5° gives 0.5.
        /// </summary>
        private float pitchFactorStartAngle = 50f;
        private float pitchFactorReachAngle = 75f;

        /// <summary>
        /// Distances as fractions of full arm length L: below 0.5 L the extension fades to zero,
        /// and between 0.5 L and 0.6 L it fades in linearly.
        /// </summary>
        private float pitchFactorFadeStartLength = 0.5f;
        private float pitchFactorFadeReachLength = 0.6f;

        /// <summary>
        /// Registers two closures that share upperArmToHandDistance. The limb-mapping callback
        /// clamps and extends the mapped hand position and records the distance. The IK callback
        /// later uses that distance to tighten the wrist rotation limit. Arm lengths are measured
        /// once from the pose at setup.
        /// </summary>
        private void InitHandPositionAdjuster(Transform mappedHand, HumanBodyBones upperArm, HumanBodyBones lowerArm, HumanBodyBones hand, IKSolverVR.Arm armSolver)
        {
            Transform upperArmBone = animator.GetBoneTransform(upperArm);
            Transform foreArmBone = animator.GetBoneTransform(lowerArm);
            Transform handBone = animator.GetBoneTransform(hand);

            float upperArmLength = Vector3.Distance(upperArmBone.position, foreArmBone.position);
            float foreArmLength = Vector3.Distance(foreArmBone.position, handBone.position);

            float fullArmLength = upperArmLength + foreArmLength;

            // The component is left disabled so it never runs by itself; the IK callback applies
            // it explicitly after each solve.
            RotationLimitAngle rotationLimit = handBone.gameObject.AddComponent<RotationLimitAngle>();
            rotationLimit.enabled = false;
            rotationLimit.limit = avatarController.IsLocal ? 75f : 30f;
            rotationLimit.twistLimit = 45f;
            float maxAngleLimit = rotationLimit.limit;

            float stretchLimit = fullArmLength * stretchLimitFactor;
            float maxLengthLimit = stretchLimit;

            float lockAngleLimitAtLength = fullArmLength * lockWristFactor;
            // a and b define a line that gives maxAngleLimit at distance L and 0 at 1.2 L. For
            // example, with L = 0.6 and a limit of 30: a = 30 / (0.6 - 0.72) = -250 and b = 180.
            // At a distance of 0.66 the limit is -165 + 180 = 15°.
            float a = maxAngleLimit / (maxLengthLimit - lockAngleLimitAtLength);
            float b = -lockAngleLimitAtLength * a;

            float upperArmToHandDistance = 0f;
            
            // Delay applying the target position to the positions of the mapped hands, otherwise the offset arm transforms are lost
            avatarController.LimbsMapping.OnPostUpdate += () => {
                Transform hmd = avatarController.OriginHmd;
                Matrix4x4 hmdWorldToLocalMatrix = hmd.transform.worldToLocalMatrix;
                Vector3 offs = mappedHand.position - hmd.position;
                // Only the rotation part of the HMD's world-to-local matrix is applied, giving the
                // hand offset in head-aligned axes without translation or scale.
                Vector3 relativeHandPos = hmdWorldToLocalMatrix.rotation * offs;
                
                float offsetMagnituted = relativeHandPos.magnitude;

                // Absolute elevation angle of the hand above or below the HMD's horizontal plane.
                // For example, a relative offset of (0, -0.5, 0.5) gives asin(-0.707), so pitch is
                // 45°.
                float pitch = Mathf.Abs(Mathf.Asin(relativeHandPos.y / offsetMagnituted) * Mathf.Rad2Deg);
                
                // This local shadows the field of the same name; the field only gates whether the
                // pitch-based factor is computed.
                float applyLimitFactor = 0f;
                if (this.applyLimitFactor)
                {
                    if (pitch > pitchFactorStartAngle && pitch <= pitchFactorReachAngle)
                    {
                        applyLimitFactor = (pitch - pitchFactorStartAngle) / (pitchFactorReachAngle - pitchFactorStartAngle);
                    }
                    else if (pitch > pitchFactorReachAngle)
                    {
                        applyLimitFactor = 1f;
                    }
                    else
                    {
                        applyLimitFactor = 0f;
                    }
                }

                applyLimitFactor = Mathf.Clamp01(applyLimitFactor);

                Vector3 upperArmToHand = mappedHand.position - upperArmBone.position;                
                // The clamp shortens the hand's distance but keeps its direction. For example,
                // with L = 0.6 a hand at 0.75 moves to 0.6. The vector and distance kept here are
                // pre-clamp values, and the code below uses those.
                upperArmToHandDistance = upperArmToHand.magnitude;                
                // Stretch limit
                if (upperArmToHandDistance > stretchLimit)
                    mappedHand.transform.position = upperArmBone.position + stretchLimit / upperArmToHandDistance * upperArmToHand;
                
                // Lerp vector between the hand position and the shoulder to the full arm length depending on the apply limit factor parameter
                if (pitch > pitchFactorStartAngle)
                {
                    // The fade lowers the extension for hands held near the shoulder. For example,
                    // with L = 0.6 and a distance of 0.33 the fade is (0.33 - 0.30) / 0.06 = 0.5;
                    // below 0.30 it is 0.
                    if (upperArmToHandDistance < pitchFactorFadeReachLength * fullArmLength)
                    {
                        // Fade factor
                        float extendedTillFull = (upperArmToHandDistance - pitchFactorFadeStartLength * fullArmLength) / (pitchFactorFadeReachLength * fullArmLength - pitchFactorFadeStartLength * fullArmLength);
                        applyLimitFactor *= Mathf.Clamp01(extendedTillFull);
                    }
                    // The target is the point at exactly full arm length along the same direction
                    // from the upper arm, blended in by the factor.
                    mappedHand.transform.position = Vector3.Lerp(mappedHand.transform.position, upperArmBone.position + upperArmToHand.normalized * fullArmLength, applyLimitFactor);
                }
            };

            // Reads the matching arm's rotationWeight and per-hand flag on every solve, so those
            // toggles apply immediately.
            ik.solver.OnPostUpdate += () => {

                bool isApplyLimit = true;
                float rotationWeight = 0f;

                if (hand == HumanBodyBones.LeftHand)
                {
                    rotationWeight = ik.solver.leftArm.rotationWeight;
                    isApplyLimit = applyLeftHandLimit;
                }
                else if (hand == HumanBodyBones.RightHand)
                {
                    rotationWeight = ik.solver.rightArm.rotationWeight;
                    isApplyLimit = applyRightHandLimit;
                }


                if (!isApplyLimit)
                    return;

                rotationLimit.axis = armSolver.wristToPalmAxis;
                // Dynamically change the rotation axis so it always matches the wrist rotation

                rotationLimit.limit = Mathf.Lerp(180f, Mathf.Clamp(a * upperArmToHandDistance + b, 0f, maxAngleLimit), rotationWeight);

                rotationLimit.Apply();
            };
        }
        
        // Adds correction for feet not sticking to the ground
        private void InitFootPostionAdjuster(HumanBodyBones foot, HumanBodyBones toe, IKSolverVR.Leg leg)
        {
            // Rest heights of heel and toe are measured once, relative to this object's y, from
            // the pose at setup.
            Transform footBone = animator.GetBoneTransform(foot);
            Transform toeBone = animator.GetBoneTransform(toe);

            float heelHeight = footBone.position.y - transform.position.y;
            // Without a toe bone the toe heights are 0, so toeError stays 0 and only the heel is
            // corrected.
            float toeHeight = toeBone == null ? 0f : toeBone.position.y - transform.position.y;
            
            // Runs before the IK solve and is skipped when the leg's position weight is above 0.1,
            // meaning a tracked foot target is driving that leg.
            ik.solver.OnPreUpdate += () => {
                if (leg.positionWeight > 0.1f) return;
                
                // Toe to ground fix
                float toeHeightCurr = toeBone == null ? 0f : toeBone.position.y - transform.position.y;
                float toeError = 0f;

                if (toeHeightCurr < toeHeight || isForceFeetStickOntoGround) toeError = toeHeight - toeHeightCurr;

                // Heel to ground fix
                float heelHeightCurr = footBone.position.y - transform.position.y;
                float heelError = 0f;
                
                if(heelHeightCurr < heelHeight || isForceFeetStickOntoGround) heelError = heelHeight - heelHeightCurr;
                // The toe error moves the whole foot, so it is subtracted from the heel error. For
                // example, a toe 0.02 below rest and a heel 0.03 below rest give a foot offset of
                // 0.02 and a heel offset of 0.01.
                heelError -= toeError;
 
                // Set the offsets
                leg.footPositionOffset += Vector3.up * toeError;
                leg.heelPositionOffset += Vector3.up * heelError;
            };
        }

        private bool applyLeftHandLimit = true;
        private bool applyRightHandLimit = true;

        // Forces the FBBIK target pose
        private bool isOnDestroy;
        /// <summary>
        /// Order matters here. The fields come first, then the helpers, then the target transforms.
        /// Next come the pelvis-relative left controller pose, which needs
        /// RecordHandToPelvisTransform to have run earlier, and the corrective callbacks.
        /// InitStates must come before SetState.
        /// </summary>
        public void Init(LanneVoController avatarController, LanneVoIK ik, Animator animator) {
            this.avatarController = avatarController;
            this.ik = ik;
            this.animator = animator;
            
            // Initialize head height curve
            headHeightCurve = new AnimationCurve();
            // The curve gives -0.07 at -1, rises to -0.04 at -0.8, and is flat at 0 from -0.3 to
            // 1.
            headHeightCurve.AddKey(new Keyframe(-1f, -0.07f, 0f, 0.1f));
            headHeightCurve.AddKey(new Keyframe(-0.8f, -0.04f, 0.2f, 0.08f));
            headHeightCurve.AddKey(new Keyframe(-0.3f, 0f, 0.08f, 0f));
            headHeightCurve.AddKey(new Keyframe(1f, 0f, 0f, 0f));

            animationController = new LanneVoAnimationController(animator);
            talkingController = new LanneVoTalkingAnimationController(animationController, avatarController);

            gestureController = new LanneVoGestureController(animator, animationController);
            
            armPoseAbnormalDetector = new ArmPoseAbnormalDetector();

            chairContainer = new LanneVoChairContainer(avatarController, this);

            // Create input transforms - these will actually give you the target position to force on the mapped avatar
            targetInputTransformsRoot = CreateTransform(avatarController.name + " Target Input Transforms", null);
            targetInputTransforms = CreateInputTransforms(targetInputTransformsRoot);

            // Record relation of pelvis to the left controller
            pelvisBone = animator.GetBoneTransform(HumanBodyBones.Hips);
            // Rebuilds the left hand's pose from the recorded relation on the current pelvis. It
            // then steps back from hand to controller with the inverse of the hand-to-anchor
            // rotation and the negated hand-to-anchor offset, and stores the result in pelvis
            // space.
            Vector3 leftHandPos = pelvisBone.position + pelvisBone.rotation * leftHandToPelvisPos;
            Quaternion leftHandRot = pelvisBone.rotation * leftHandToPelvisRot;
            Vector3 avatarScale = avatarController.gameObject.transform.localScale;
            leftControllerToPelvisPos = pelvisBone.InverseTransformPoint(leftHandPos + leftHandRot * Quaternion.Inverse(avatarController.AvatarData.LeftHandToAnchorRotation) * -avatarController.AvatarData.LeftHandToAnchorPosition);
            leftControllerToPelvisRot = Quaternion.Inverse(pelvisBone.rotation) * leftHandRot * Quaternion.Inverse(avatarController.AvatarData.LeftHandToAnchorRotation);
            // The pelvis-space offset is then multiplied per axis by the avatar root's localScale.
            leftControllerToPelvisPos = new Vector3(leftControllerToPelvisPos.x * avatarScale.x, leftControllerToPelvisPos.y * avatarScale.y, leftControllerToPelvisPos.z * avatarScale.z);

            if (avatarController.ShouldLockHeadTilt) {
                InitHeadTiltLocker();
            }
            
            // Only for remote avatars we fix hand position
            if(!avatarController.IsLocal || avatarController.IsForcedBodyCollisionDetection)
                InitBodyTrigger();
            
            // Fix position of feet on the ground
            InitFootPostionAdjuster(HumanBodyBones.LeftFoot, HumanBodyBones.LeftToes, ik.solver.leftLeg);
            InitFootPostionAdjuster(HumanBodyBones.RightFoot, HumanBodyBones.RightToes, ik.solver.rightLeg);


            // States must exist before SetState, which indexes into the states array.
            InitStates();
            SetState(DefaultState);
        }

        public void SetDefaultState()
        {
            SetState(DefaultState);
        }

        public void SetStandIdleState()
        {
            SetState(AvatarPoseState.StandIdleState);
        }

        public void SetSitIdleState()
        {
            SetState(AvatarPoseState.SitIdleState);
        }

        public void SetSitState()
        {
            SetState(AvatarPoseState.SitState);
        }

        /// <summary>
        /// Values outside the enum are logged and ignored, and no listener runs for them. For valid
        /// values, listeners are called before base.SetState.
        /// </summary>
        public void SetState(AvatarPoseState state)
        {
            if (!Enum.IsDefined(typeof(AvatarPoseState), state))
            {
                Debug.LogError("AvatarPoseState " + state.ToString() + " is not defined.");
                return;
            }

            if (onAvatarPoseStateChangedListeners != null)
            {
                onAvatarPoseStateChangedListeners((AvatarPoseState)state);
            }

            base.SetState((int)state);
        }

        /// <summary>
        /// Platform motion is forwarded only in SitState; every other state ignores it.
        /// </summary>
        public void AddPlatformMotion(Vector3 deltaPosition, Quaternion deltaRotation, Vector3 platformPivot)
        {
            if (GetCurStateId() == (int)AvatarPoseState.SitState)
            {
                (curState as LanneVoSitPoseState).AddPlatformMotion(deltaPosition, deltaRotation, platformPivot);
            }
        }

        /// <summary>
        /// The flag is set first, so the current state's ExitState can see it. The target root is
        /// then destroyed along with its three children, and the chair container is released last.
        /// </summary>
        void OnDestroy() {
            isOnDestroy = true;

            if(targetInputTransformsRoot != null)
                Destroy(targetInputTransformsRoot.gameObject);

            if (curState != null)
                curState.ExitState();

            if (chairContainer != null) {
                chairContainer.Deinitialize();
            }
        }
        
        // Creates an input struct given a parent transform
        private InputTransforms CreateInputTransforms(Transform parent) {
            // Creates three children named HMD, Left Controller and Right Controller; each starts
            // at the parent's origin with no rotation.
            return new InputTransforms()
            {
                hmd = CreateTransform("HMD", parent),
                leftController = CreateTransform("Left Controller", parent),
                rightController = CreateTransform("Right Controller", parent)
            };
        }

        // Create transform method
        private Transform CreateTransform(string name, Transform parent) {
            // A null parent leaves the new object at the scene root; local position and rotation
            // are reset after parenting.
            Transform t = new GameObject(name).transform;
            t.parent = parent;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;

            return t;
        }
        #endregion

        #region Control
        /// <summary>
        /// Turns input replacement off for the HMD and both controllers, so all three use their
        /// original transforms.
        /// </summary>
        public void RestoreOriginTransforms() {
            avatarController.InputModifier.ReplacedHmd.IsReplaceInput = false;
            avatarController.InputModifier.ReplacedLeftController.IsReplaceInput = false;
            avatarController.InputModifier.ReplacedRightController.IsReplaceInput = false;
        }

        public void ReplaceTransforms() {
            // Turns input replacement on for the HMD and both controllers.
            avatarController.InputModifier.ReplacedHmd.IsReplaceInput = true;
            avatarController.InputModifier.ReplacedLeftController.IsReplaceInput = true;
            avatarController.InputModifier.ReplacedRightController.IsReplaceInput = true;
        }

        public void ReplaceLeftHandTransform() {
            // Replaces only the left controller's input; the HMD and right controller use their
            // original transforms.
            avatarController.InputModifier.ReplacedHmd.IsReplaceInput = false;
            avatarController.InputModifier.ReplacedLeftController.IsReplaceInput = true;
            avatarController.InputModifier.ReplacedRightController.IsReplaceInput = false;
        }

        /// <summary>
        /// Places the replaced left controller from the current pelvis and the offsets computed in
        /// Init, so it requires Init to have run.
        /// </summary>
        public void SetLeftHandFreezedPosition() {
            avatarController.ReplacedLeftController.position = pelvisBone.TransformPoint(leftControllerToPelvisPos);
            avatarController.ReplacedLeftController.rotation = pelvisBone.rotation * leftControllerToPelvisRot;
        }

        #endregion

        #region Head tilt locking
        /// <summary>
        /// After each input-modifier update, the modified HMD's Euler x is clamped. In Unity's
        /// 0-360 range, values above 270° and up to 340° become 340°, so tilting the head up by
        /// more than 20° is held at 20°. For example, 300° becomes 340°, while 30° (looking down)
        /// is unchanged.
        /// </summary>
        private void InitHeadTiltLocker() {
            var inputModifier = avatarController.InputModifier;
            inputModifier.OnPostUpdate += () => {
                Vector3 headEulers = avatarController.ModifiedHmd.rotation.eulerAngles;

                float x = headEulers.x;

                if (x > 270f && x <= 340f) x = 340f;

                avatarController.ModifiedHmd.rotation = Quaternion.Euler(x, headEulers.y, headEulers.z);
            };
        }
        #endregion
    }
}
