/*
 * Each UpdateController call takes new eye weights and a gaze vector from the device only when
 * both callbacks are set and the availability check passes. Otherwise the last values are kept.
 * Either way, the weights are then pushed to the head mesh and both eye bones are turned along the
 * gaze.
 */
using System.Collections.Generic;
using UnityEngine;
using ViveSR.anipal.Eye;

namespace LanneVo
{
    /// <summary>Eye tracking: while the tracker is available, its eye weights drive the head blend shapes named like the
    /// eye shapes and its gaze turns the eye bones.</summary>
    public class SRanipalEyeTrackingV2Controller : BaseEyeTrackingController
    {
        public CheckEyeTrackingAvailableCallback IsEyeTrackingAvailableCallback { get; set; }
        public GetEyeTrackingDataCallback<Dictionary<EyeShape_v2, float>, Vector3> GetDataFromDeviceCallback { get; set; }
        public Dictionary<EyeShape_v2, float> EyeWeightings { get; set; } = new Dictionary<EyeShape_v2, float>();
        public Vector3 GazeDirection { get; set; } = Vector3.forward;

        public override void Initialize()
        {
        }

        public override void UpdateController()
        {
            if (IsEyeTrackingAvailableCallback != null && IsEyeTrackingAvailableCallback() && GetDataFromDeviceCallback != null)
            {
                var weightings = EyeWeightings;
                var gaze = GazeDirection;
                // Properties can't be passed by ref, so the values are copied to locals, filled by
                // the callback and written back. If the callback swaps in a new dictionary, that
                // one is kept.
                GetDataFromDeviceCallback(ref weightings, ref gaze);
                EyeWeightings = weightings;
                GazeDirection = gaze;
            }
            BlendShapeWeights.Apply(AvatarController.HeadSkinnedMesh, EyeWeightings);
            var animator = AvatarController.Animator;
            if (animator != null)
            {
                foreach (var bone in new[] { HumanBodyBones.LeftEye, HumanBodyBones.RightEye })
                {
                    var eye = animator.GetBoneTransform(bone);
                    // A zero gaze is skipped because LookRotation has no direction to face, and a
                    // missing eye bone is skipped too.
                    if (eye != null && GazeDirection != Vector3.zero)
                    {
                        // This sets a local rotation, so the gaze is taken in the eye bone's
                        // parent space. The default Vector3.forward gives the identity rotation.
                        eye.localRotation = Quaternion.LookRotation(GazeDirection);
                    }
                }
            }
        }

        public override void Deinitialize()
        {
        }
    }
}
