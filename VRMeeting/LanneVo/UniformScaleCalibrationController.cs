/*
 * Scales an avatar evenly so that its eye height matches a target headset height. It measures the
 * current eye height in world space, from the animator's left-eye bone, or else from the avatar
 * data's head anchor or from the head transform applied to EyeCenterOffset. Calibrate passes on
 * only the height and ignores the arm length.
 */
using UnityEngine;

namespace LanneVo
{
    public class UniformScaleCalibrationController : BaseCalibrationController
    {
        /// <summary>
        /// These bounds matter only when no target is given: an eye height outside the range is
        /// pulled to the nearer bound.
        /// </summary>
        private const float MaxHmdHeight = 1.89f;
        private const float MinHmdHeight = 1.31f;
        
        public override void Calibrate(float targetHeight, float targetArmLength)
        {
            AdjustAvatarHeight(targetHeight);
            //We don't support arm length callbration for now
        }

        public void AdjustAvatarHeight(float targetHmdHeight)
        {
            LanneVoController.LanneVoData data = AvatarController.AvatarData;
            var avatarObject = AvatarController.gameObject;

#region Find the Height of the Avatar
            float avatarHmdHeight = 0;
            var animator = avatarObject.GetComponent<Animator>();
            if (animator != null)
            {
                var eyeTransform = animator.GetBoneTransform(HumanBodyBones.LeftEye);
                if (eyeTransform != null)
                {
                    avatarHmdHeight = eyeTransform.position.y - avatarObject.transform.position.y;
                }
            }

            // Zero means the animator or its left-eye bone gave no height, so the head-based point
            // from the avatar data is used instead.
            if (avatarHmdHeight == 0)
                avatarHmdHeight = (data.HeadAnchor != null ? data.HeadAnchor.position.y : data.Head.TransformPoint(data.EyeCenterOffset).y) - avatarObject.transform.position.y;
#endregion Find the Height of the Avatar

            // A target of zero or less means no target. An avatar whose eye height is already
            // within [MinHmdHeight, MaxHmdHeight] keeps its size. For example, an eye height of
            // 2.0 becomes a target of 1.89.
            if (targetHmdHeight <= 0)
            {
                if (avatarHmdHeight > MaxHmdHeight)
                {
                    targetHmdHeight = MaxHmdHeight;
                }
                else if (avatarHmdHeight < MinHmdHeight)
                {
                    targetHmdHeight = MinHmdHeight;
                }
                else
                {
                    return;
                }
            }
            data.Height = targetHmdHeight;
            // The eye height was measured at the current scale, so this ratio is applied on top of
            // the current local scale. For example, a target of 1.6 and an eye height of 1.8 give
            // 0.889.
            var scale = targetHmdHeight / avatarHmdHeight;
            Debug.Log("[UniformScaleCalibrationController][AdjustAvatarHeight] targetHmdHeight:" + targetHmdHeight + " avatarHmdHeight:" + avatarHmdHeight);
            avatarObject.transform.localScale = avatarObject.transform.localScale * scale;
        }
    }
}
