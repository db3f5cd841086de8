/*
 * Drives one avatar's eye look-at each frame. It finds the nearest other avatar head, counting the
 * local user's own avatar when this one is remote, and uses it as the target if it is under 1.5
 * units away and within 30° of the avatar's HMD forward. In that case the eye IK weight eases
 * toward 1 and the focus position is set; otherwise the weight eases toward 0 at half speed.
 * Initialize must run before UpdateEyeFocus, and ikWeight persists between calls to give the
 * smoothing.
 */
namespace VRMeeting
{
    using System.Collections.Generic;
    using Photon.Realtime;
    using UnityEngine;

    public class VRMeetingAvatarEyeFocusController
    {
        /// <summary>
        /// LookAtSpeed is a per-second lerp rate: fade-in uses it as is, fade-out uses half of it.
        /// </summary>
        static readonly float LookAtSpeed = 5f;
        static readonly float LookAtDistThreshold = 1.5f;
        static readonly float LookAtAngleThreshold = 30f;

        VRMeetingAvatar avatar;
        /// <summary>
        /// Carried across frames and pushed to EyeFocusWeight at the end of every update that gets
        /// past the tracking check.
        /// </summary>
        private float ikWeight;

        public void Initialize(VRMeetingAvatar avatar)
        {
            this.avatar = avatar;
            ikWeight = 0;
        }

        public void UpdateEyeFocus()
        {
            // Only NoEyeTracking and DefaultEyeTracking avatars use this look-at logic; other
            // types return here and their weight is left as it is.
            if (avatar.avatarController.EyeTrackingType != LanneVo.EyeTrackingType.NoEyeTracking && avatar.avatarController.EyeTrackingType != LanneVo.EyeTrackingType.DefaultEyeTracking)
            {
                return;
            }

            // Find avatar with min dist
            Transform eyeFocus;
            float minDist = float.MaxValue;
            string minDistId = string.Empty;
            Dictionary<string, VRMeetingAvatar> otherPlayersAvatars = VRMeetingAvatarManager.instance.OtherPlayersAvatars;
            foreach (string userId in otherPlayersAvatars.Keys)
            {
                // Excludes this avatar if it appears among the other players, so it never targets
                // itself.
                if(userId == avatar.userId)
                {
                    continue;
                }

                float dist = Vector3.Distance(otherPlayersAvatars[userId].avatarController.Head.position, avatar.avatarController.Head.position);
                if (dist < minDist)
                {
                    minDistId = userId;
                    minDist = dist;
                }
            }

            // The local user's avatar is compared separately, and only when this avatar is remote.
            if (!avatar.isLocal && VRMeetingAvatarManager.instance.SelfAvatar != null)
            {
                float dist = Vector3.Distance(avatar.avatarController.Head.position, VRMeetingAvatarManager.instance.SelfAvatar.avatarController.Head.position);
                if (dist < minDist)
                {
                    minDistId = VRMeetingAvatarManager.instance.SelfAvatar.avatarController.UserId;
                    minDist = dist;
                }
            }            

            if ((minDistId != string.Empty) && (minDist < LookAtDistThreshold))
            {
                if(VRMeetingAvatarManager.instance.SelfAvatar != null && minDistId == VRMeetingAvatarManager.instance.SelfAvatar.userId)
                {
                    // When the target is the local user, the eyes aim at OriginHmd rather than the
                    // Head transform.
                    eyeFocus = VRMeetingAvatarManager.instance.SelfAvatar.avatarController.OriginHmd;
                }
                else
                {
                    eyeFocus = otherPlayersAvatars[minDistId].avatarController.Head;
                }
            }
            else
            {
                eyeFocus = null;
            }

            // Angle between the HMD forward and the direction to the target; a target more than
            // 30° off-axis is treated like no target and the weight fades out.
            if (eyeFocus != null && Vector3.Angle(avatar.avatarController.FinalHmd.forward, eyeFocus.position - avatar.avatarController.FinalHmd.position) < LookAtAngleThreshold)
            {
                if (ikWeight < 0.99f)
                {
                    // t is 5·deltaTime; at 60 fps, t ≈ 0.083, so the weight goes 0 → 0.083 → 0.16
                    // and so on, snapping to exactly 1 once it reaches 0.99.
                    ikWeight = Mathf.Lerp(ikWeight, 1, LookAtSpeed * Time.deltaTime);
                }
                else
                {
                    ikWeight = 1;
                }
                avatar.avatarController.EyeFocusPosition = eyeFocus.position;
            }
            else
            {
                if (ikWeight > 0.01f)
                {
                    // Fades at 2.5 per second. EyeFocusPosition is not updated here, so the eyes
                    // keep the last target while the weight drops, then snap to 0 below 0.01.
                    ikWeight = Mathf.Lerp(ikWeight, 0, LookAtSpeed * 0.5f * Time.deltaTime);
                }
                else
                {
                    ikWeight = 0;
                }
            }
            avatar.avatarController.EyeFocusWeight = ikWeight;
        }
    }
}
