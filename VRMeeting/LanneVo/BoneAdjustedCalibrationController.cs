/*
 * Fits an avatar to a target HMD height using per-height bone tables loaded from Resources, one
 * per skeleton type, each in two versions. Calibrate fetches the avatar root and its Animator,
 * computes the head-to-HMD offset, runs the V2 height pass, then the arm pass, and finally rebinds
 * the animator. Each height pass picks the two table entries whose derived HMD heights bracket the
 * target, blends their scale and bone data with linear weights, clamps the scale beyond the
 * table's ends and stores the resulting height in the avatar data. The arm pass stretches the
 * forearm chain relative to the arm length the height pass recorded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanneVo
{
    public class BoneAdjustedCalibrationController : BaseCalibrationController
    {
        #region Fields

        //What's important:
        //These calibration data are based on bones
        //Bone positions don't change because of avatars having different expressions
        //Therefore, we could use HMD Height as a key to index the data

        //Different calibration data caching
        private static AvatarCalibrationData 
            maleCalibrationData,
            femaleCalibrationData, 
            maleCalibrationDataV2,
            femaleCalibrationDataV2;

        //This offset relates the head bone with HMD
        private Vector3 headToHmdPosition;
        /// <summary>
        /// Filled lazily from the controller's GameObject on the first Calibrate and kept
        /// afterwards; the height and arm passes read avatarAnimator, so they need Calibrate to
        /// have run once.
        /// </summary>
        private GameObject avatarObject;
        private Animator avatarAnimator;

        /// <summary>
        /// Written at the end of either height pass and read by AdjustAvatarArmLength; it stays 0
        /// until a height pass has run, and keeps the last pass's value across later calls.
        /// </summary>
        private float defaultArmLength = 0f;
        #endregion

        #region Methods

        //Assume that we can't change these assets at runtime
        void InitializeAvatarData()
        {
            // The caches are static, so every instance shares one load per table; a path that is
            // missing or holds another asset type gives null through the as cast, and the load is
            // tried again on the next Calibrate.
            if (maleCalibrationData == null)
            {
                maleCalibrationData = Resources.Load("AvatarSettings\\Calibration\\MaleAvatarCalibrationData") as AvatarCalibrationData;
            }

            if (femaleCalibrationData == null)
            {
                femaleCalibrationData = Resources.Load("AvatarSettings\\Calibration\\FemaleAvatarCalibrationData") as AvatarCalibrationData;
            }

            if (maleCalibrationDataV2 == null)
            {
                maleCalibrationDataV2 = Resources.Load("AvatarSettings\\Calibration\\MaleAvatarCalibrationData_V2") as AvatarCalibrationData;
            }

            if (femaleCalibrationDataV2 == null)
            {
                femaleCalibrationDataV2 = Resources.Load("AvatarSettings\\Calibration\\FemaleAvatarCalibrationData_V2") as AvatarCalibrationData;
            }
        }

        override public void Calibrate(float targetHeight, float targetArmLength)
        {
            // The controller's own GameObject is the avatar root, so its transform is the one
            // scaled by the height passes and the one whose scale the arm pass divides by.
            if (avatarObject == null)
                avatarObject = AvatarController.gameObject;
            if (avatarAnimator == null)
                avatarAnimator = avatarObject.GetComponent<Animator>();

            InitializeAvatarData();

            // Computed before any pass changes scale or bones; every derived HMD height in the
            // finders and clamps below uses this offset.
            headToHmdPosition = AvatarController.AvatarData.ComputeHeadToHmdPosition(avatarObject.transform);

            // A non-positive value skips that pass. Height runs first because it records
            // defaultArmLength; if it is skipped on the first call, defaultArmLength is 0, the arm
            // ratio becomes infinity and the clamp turns it into 1.1.
            if (targetHeight > 0)
                AdjustAvatarHeight_V2(targetHeight);
            if (targetArmLength > 0)
                AdjustAvatarArmLength(targetArmLength);

            // Runs last so the animator binds to the final bone layout.
            RebuildAvatar();
        }

        void RebuildAvatar()
        {
            // Any skeleton type other than Female, including values outside the enum, takes the
            // Male branch.
            switch (AvatarController.AvatarData.AvatarSkeletonType)
            {
                case SkeletonType.Male:
                default:
                    AvatarRebuildUtils.RebuildMaleAvatar(avatarObject, avatarAnimator);
                    break;
                case SkeletonType.Female:
                    AvatarRebuildUtils.RebuildFemaleAvatar(avatarObject, avatarAnimator);
                    break;
            }
        }

        /// <summary>
        /// Length-based variant over the non-V2 tables; Calibrate runs AdjustAvatarHeight_V2
        /// instead. Needs Calibrate to have run once, since it reads avatarAnimator,
        /// headToHmdPosition and the cached tables.
        /// </summary>
        public void AdjustAvatarHeight(float targetHmdHeight)
        {
            Debug.Log("[BoneAdjustedCalibrationController::AdjustAvatarHeight] TargetHmdHeight: " + targetHmdHeight);

            //For better performance during runtime, this process should be divided into two 
            //phases: preprocessing and runtime. In preprocessing, we can create a lookup table
            //according to different HMD heights. In runtime, we can just find the entry to lookup
            //and go straight to build the avatar

            //Find bones to adjust
            Transform rootBone = avatarAnimator.GetBoneTransform(HumanBodyBones.Hips);
            Transform hipsToSpineBone = avatarAnimator.GetBoneTransform(HumanBodyBones.Spine);
            Transform spineBone = avatarAnimator.GetBoneTransform(HumanBodyBones.Chest);
            Transform chestBone = avatarAnimator.GetBoneTransform(HumanBodyBones.UpperChest);
            Transform thighLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
            Transform thighRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightUpperLeg);
            Transform shinLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftLowerLeg);
            Transform shinRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightLowerLeg);
            Transform footLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftFoot);
            Transform footRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightFoot);
            Transform shoulderLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder);
            Transform shoulderRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightShoulder);
            Transform upperArmLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftUpperArm);
            Transform upperArmRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightUpperArm);
            Transform lowerArmLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftLowerArm);
            Transform lowerArmRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightLowerArm);
            Transform handLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftHand);
            Transform handRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightHand);
            // The wrist is the hand's parent transform, a bone between lower arm and hand; its
            // offset carries LowerArmLength1 and the hand's carries LowerArmLength2.
            Transform wristLBone = handLBone.parent;
            Transform wristRBone = handRBone.parent;

            //Find the scaler and bone position from calibration data
            AvatarCalibrationData.BoneData boneData1 = null;
            AvatarCalibrationData.BoneData boneData2 = null;
            float weight1 = 0f;
            float weight2 = 0f;
            // The two entries bracket the target height and the weights sum to 1; outside the
            // table range both entries are the same end entry at weight 1.
            FindInterpolationData(targetHmdHeight, out boneData1, out boneData2, out weight1, out weight2);
            
            //Find the leg bone length difference by scaling for future compensation
            float legBoneLengthOffset = 0f;

            //Scale up the avatar
            avatarObject.transform.localScale = boneData1.AvatarScale * weight1 + boneData2.AvatarScale * weight2;

#region Scale Clamping
            //Valid data range
            AvatarCalibrationData calibrationData = null;
            // Same table choice as FindInterpolationData, repeated here to know the table's ends
            // for the clamp.
            switch(AvatarController.AvatarData.AvatarSkeletonType)
            {
                case SkeletonType.Male:
                default:
                    calibrationData = maleCalibrationData;
                    break;
                case SkeletonType.Female:
                    calibrationData = femaleCalibrationData;
                    break;
            }
            // An entry's HMD height is its head bone height minus the head-to-HMD y offset at that
            // entry's scale: head 1.70, offset 0.10 and scale 1.05 give 1.70 - 0.105 = 1.595.
            float minHmdHeight = calibrationData.BoneDataList[0].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[0].AvatarScale.y;
            float maxHmdHeight = calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].AvatarScale.y;

            //Clamp the scale to avoid abdormally-looking avatars  
            if (targetHmdHeight < minHmdHeight)
            {
                // Below the table the interpolated scale is the first entry's, and it is shrunk by
                // target over min: min 1.40 and target 1.26 multiply every axis by 0.9.
                avatarObject.transform.localScale *= targetHmdHeight / minHmdHeight;
            }

            //Clamp the scale to avoid abdormally-looking avatars
            if (targetHmdHeight > maxHmdHeight)
            {
                // Above the table the last entry's scale is grown the same way, e.g. max 1.90 and
                // target 2.09 give a factor of 1.1.
                avatarObject.transform.localScale *= targetHmdHeight / maxHmdHeight;
            }
#endregion Scale Clamping

            //Rescale the other bones
            float headBoneHeight = boneData1.HeadBoneHeight * weight1 + boneData2.HeadBoneHeight * weight2;
            // Uses the clamped scale but the interpolated, unclamped head bone height, so outside
            // the table range the stored height follows the end entry's head bone height.
            AvatarController.AvatarData.Height = headBoneHeight - headToHmdPosition.y * avatarObject.transform.localScale.y;
            
            float hipsToSpindLength = boneData1.HipsToSpineLength * weight1 + boneData2.HipsToSpineLength * weight2;
            // A child's localPosition is its offset from the parent, so keeping its direction and
            // replacing its magnitude sets the parent segment's length: the Spine offset carries
            // the hips-to-spine length. A zero offset stays zero, since normalized of a zero
            // vector is zero.
            hipsToSpineBone.localPosition = hipsToSpineBone.localPosition.normalized * hipsToSpindLength;

            float spineLength = boneData1.SpineLength * weight1 + boneData2.SpineLength * weight2;
            spineBone.localPosition = spineBone.localPosition.normalized * spineLength;

            float chestLength = boneData1.ChestLength * weight1 + boneData2.ChestLength * weight2;
            chestBone.localPosition = chestBone.localPosition.normalized * chestLength;

            float upperChestLength = boneData1.UpperChestLength * weight1 + boneData2.UpperChestLength * weight2;
            // Both shoulders hang from the upper chest, so their offsets take UpperChestLength;
            // each later pair follows the same shift, one segment further down the chain.
            shoulderLBone.localPosition = shoulderLBone.localPosition.normalized * upperChestLength;
            shoulderRBone.localPosition = shoulderRBone.localPosition.normalized * upperChestLength;

            float shoulderLength = boneData1.ShoulderLength * weight1 + boneData2.ShoulderLength * weight2;
            upperArmLBone.localPosition = upperArmLBone.localPosition.normalized * shoulderLength;
            upperArmRBone.localPosition = upperArmRBone.localPosition.normalized * shoulderLength;

            float upperArmLength = boneData1.UpperArmLength * weight1 + boneData2.UpperArmLength * weight2;
            // The lower arm's offset from the upper arm is the upper arm's length.
            lowerArmLBone.localPosition = lowerArmLBone.localPosition.normalized * upperArmLength;
            lowerArmRBone.localPosition = lowerArmRBone.localPosition.normalized * upperArmLength;

            float lowerArmLength1 = boneData1.LowerArmLength1 * weight1 + boneData2.LowerArmLength1 * weight2;
            wristLBone.localPosition = wristLBone.localPosition.normalized * lowerArmLength1;
            wristRBone.localPosition = wristRBone.localPosition.normalized * lowerArmLength1;

            float lowerArmLength2 = boneData1.LowerArmLength2 * weight1 + boneData2.LowerArmLength2 * weight2;
            handLBone.localPosition = handLBone.localPosition.normalized * lowerArmLength2;
            handRBone.localPosition = handRBone.localPosition.normalized * lowerArmLength2;

            // Measured before the shins move and averaged over both legs, so the hips lift below
            // uses the real change even on a repeated call.
            float originalLegXLength = (shinLBone.localPosition.magnitude + shinRBone.localPosition.magnitude) * 0.5f;
            float upperLegLength = boneData1.UpperLegLength * weight1 + boneData2.UpperLegLength * weight2;
            shinLBone.localPosition = shinLBone.localPosition.normalized * upperLegLength;
            shinRBone.localPosition = shinRBone.localPosition.normalized * upperLegLength;
            // Example: upper legs going from 0.40 to 0.42 add 0.02; lower legs from 0.38 to 0.41
            // add 0.03, for a total of 0.05.
            legBoneLengthOffset += (upperLegLength - originalLegXLength);

            float originalLegYLength = (footLBone.localPosition.magnitude + footRBone.localPosition.magnitude) * 0.5f;
            float lowerLegLength = boneData1.LowerLegLength * weight1 + boneData2.LowerLegLength * weight2;
            footLBone.localPosition = footLBone.localPosition.normalized * lowerLegLength;
            footRBone.localPosition = footRBone.localPosition.normalized * lowerLegLength;
            legBoneLengthOffset += (lowerLegLength - originalLegYLength);

            // Raises the hips in their parent's local y by the summed leg gain, 0.05 in the
            // example, so the soles keep their level when the legs hang straight down; a repeated
            // call with the same height adds 0.
            rootBone.localPosition += new Vector3(0, legBoneLengthOffset, 0);

            // Only x components are summed, matching AdjustAvatarArmLength which scales only x; on
            // a rig whose left arm points along negative x the sum is negative, which that method
            // absorbs with Mathf.Abs.
            defaultArmLength = lowerArmLBone.localPosition.x + wristLBone.localPosition.x + handLBone.localPosition.x;
        }

        /// <summary>
        /// Unlike AdjustAvatarHeight, the V2 tables store each named bone's full local position and
        /// scale, so the bones are overwritten from the blended table instead of being stretched
        /// one length at a time, and no separate hips lift is needed.
        /// </summary>
        public void AdjustAvatarHeight_V2(float targetHmdHeight)
        {
            Debug.Log("[BoneAdjustedCalibrationController::AdjustAvatarHeight_V2] targetHmdHeight: " + targetHmdHeight);
            //Find bones to adjust
            Transform rootBone = avatarAnimator.GetBoneTransform(HumanBodyBones.Hips);
            Transform hipsToSpineBone = avatarAnimator.GetBoneTransform(HumanBodyBones.Spine);
            Transform spineBone = avatarAnimator.GetBoneTransform(HumanBodyBones.Chest);
            Transform chestBone = avatarAnimator.GetBoneTransform(HumanBodyBones.UpperChest);
            Transform thighLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
            Transform thighRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightUpperLeg);
            Transform shinLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftLowerLeg);
            Transform shinRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightLowerLeg);
            Transform footLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftFoot);
            Transform footRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightFoot);
            Transform shoulderLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder);
            Transform shoulderRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightShoulder);
            Transform upperArmLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftUpperArm);
            Transform upperArmRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightUpperArm);
            Transform lowerArmLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftLowerArm);
            Transform lowerArmRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightLowerArm);
            Transform handLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftHand);
            Transform handRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightHand);
            Transform wristLBone = handLBone.parent;
            Transform wristRBone = handRBone.parent;

            //Find the scaler and bone position from calibration data
            AvatarCalibrationData.BoneData boneData1 = null;
            AvatarCalibrationData.BoneData boneData2 = null;
            float weight1 = 0f;
            float weight2 = 0f;
            // Same bracket search, over the V2 tables.
            FindInterpolationData_V2(targetHmdHeight, out boneData1, out boneData2, out weight1, out weight2);

            //Scale up the avatar
            avatarObject.transform.localScale = boneData1.AvatarScale * weight1 + boneData2.AvatarScale * weight2;

            #region Scale Clamping
            //Valid data range
            AvatarCalibrationData calibrationData = null;
            // The clamp reads the V2 tables too, so the range matches the entries
            // FindInterpolationData_V2 chose.
            switch (AvatarController.AvatarData.AvatarSkeletonType)
            {
                case SkeletonType.Male:
                default:
                    calibrationData = maleCalibrationDataV2;
                    break;
                case SkeletonType.Female:
                    calibrationData = femaleCalibrationDataV2;
                    break;
            }
            float minHmdHeight = calibrationData.BoneDataList[0].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[0].AvatarScale.y;
            float maxHmdHeight = calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].AvatarScale.y;

            //Clamp the scale to avoid abdormally-looking avatars  
            if (targetHmdHeight < minHmdHeight)
            {
                // Same shrink and grow as the non-V2 pass, measured against the V2 tables' end
                // entries.
                avatarObject.transform.localScale *= targetHmdHeight / minHmdHeight;
            }

            //Clamp the scale to avoid abdormally-looking avatars
            if (targetHmdHeight > maxHmdHeight)
            {
                avatarObject.transform.localScale *= targetHmdHeight / maxHmdHeight;
            }
            #endregion Scale Clamping

            //Rescale the other bones
            float headBoneHeight = boneData1.HeadBoneHeight * weight1 + boneData2.HeadBoneHeight * weight2;
            // Stores the derived HMD height for the blended entry, using the clamped scale.
            AvatarController.AvatarData.Height = headBoneHeight - headToHmdPosition.y * avatarObject.transform.localScale.y;



            // Lookup by bone name for both entries; Add throws if one entry lists a bone name
            // twice. Outside the table range both dictionaries come from the same entry, so the
            // blend below reproduces it exactly.
            Dictionary<string, AvatarCalibrationData.SingleBoneData> boneData1Dictionary = new Dictionary<string, AvatarCalibrationData.SingleBoneData>();
            Dictionary<string, AvatarCalibrationData.SingleBoneData> boneData2Dictionary = new Dictionary<string, AvatarCalibrationData.SingleBoneData>();
            for (int i = 0; i < boneData1.BoneInformation.Length; i++)
            {
                boneData1Dictionary.Add(boneData1.BoneInformation[i].BoneName, boneData1.BoneInformation[i]);
            }
            for (int i = 0; i < boneData2.BoneInformation.Length; i++)
            {
                boneData2Dictionary.Add(boneData2.BoneInformation[i].BoneName, boneData2.BoneInformation[i]);
            }

            // Includes the hips transform itself and, since inactive children are not requested,
            // only active descendants.
            Transform[] allTransforms = rootBone.GetComponentsInChildren<Transform>();
            for (int i = 0; i < allTransforms.Length; i++)
            {
                // Any name containing Eye or Locator keeps its current transform; a bone named
                // LeftEye would be skipped.
                if (allTransforms[i].name.Contains("Eye") ||
                    allTransforms[i].name.Contains("Locator") ||
                    allTransforms[i] == null)
                {
                    continue;
                }

                AvatarCalibrationData.SingleBoneData singleBoneData1;
                AvatarCalibrationData.SingleBoneData singleBoneData2;
                // Only bones named in both entries are blended; other transforms keep what they
                // had. Example: weight1 0.3 with local y 0.10 and 0.12 gives 0.03 + 0.084 = 0.114.
                if(boneData1Dictionary.TryGetValue(allTransforms[i].name, out singleBoneData1) && boneData2Dictionary.TryGetValue(allTransforms[i].name, out singleBoneData2))
                {
                    allTransforms[i].localPosition = singleBoneData1.LocalPosition * weight1 + singleBoneData2.LocalPosition * weight2;
                    allTransforms[i].localScale = singleBoneData1.LocalScale * weight1 + singleBoneData2.LocalScale * weight2;
                }
            }

            // Taken after the overwrite, so the arm pass scales from the table's blended arm, not
            // the pre-calibration one.
            defaultArmLength = lowerArmLBone.localPosition.x + wristLBone.localPosition.x + handLBone.localPosition.x;
        }

        /// <summary>
        /// Stretches the forearm chain of both arms along local x by a ratio clamped to 0.9..1.1.
        /// It multiplies the current x values in place, so two calls without a height pass between
        /// them compound, 1.1 twice giving 1.21; the right arm uses the ratio measured on the left.
        /// </summary>
        void AdjustAvatarArmLength(float targetLength)
        {
            Transform lowerArmLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftLowerArm);
            Transform lowerArmRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightLowerArm);
            Transform handLBone = avatarAnimator.GetBoneTransform(HumanBodyBones.LeftHand);
            Transform handRBone = avatarAnimator.GetBoneTransform(HumanBodyBones.RightHand);
            Transform wristLBone = handLBone.parent;
            Transform wristRBone = handRBone.parent;

            float lengthRatioMin = 0.9f;
            float lengthRatioMax = 1.1f;
            // Dividing by the root's y scale turns the world target into the rig's local units:
            // target 0.52, defaultArmLength -0.5 and scale 1.04 give 0.52 / 0.5 / 1.04 = 1.0.
            float lengthRatio = targetLength / Mathf.Abs(defaultArmLength) / AvatarController.transform.localScale.y;

            // A target of 0.60 with arm 0.5 and scale 1.0 gives a ratio of 1.2, which stretches by
            // 1.1 only.
            lengthRatio = Mathf.Max(lengthRatioMin, Mathf.Min(lengthRatioMax, lengthRatio));
            Debug.LogError("LengthRatio: " + lengthRatio);

            //The y length of arms are not relative to localScale

            lowerArmLBone.transform.localPosition =
                new Vector3(
                    lowerArmLBone.transform.localPosition.x * lengthRatio,
                    lowerArmLBone.transform.localPosition.y,
                    lowerArmLBone.transform.localPosition.z);

            lowerArmRBone.transform.localPosition =
                new Vector3(
                    lowerArmRBone.transform.localPosition.x * lengthRatio,
                    lowerArmRBone.transform.localPosition.y,
                    lowerArmRBone.transform.localPosition.z);

            wristLBone.transform.localPosition =
                new Vector3(
                    wristLBone.transform.localPosition.x * lengthRatio,
                    wristLBone.transform.localPosition.y,
                    wristLBone.transform.localPosition.z);

            wristRBone.transform.localPosition =
                new Vector3(
                    wristRBone.transform.localPosition.x * lengthRatio,
                    wristRBone.transform.localPosition.y,
                    wristRBone.transform.localPosition.z);

            handLBone.transform.localPosition =
                new Vector3(
                    handLBone.transform.localPosition.x * lengthRatio,
                    handLBone.transform.localPosition.y,
                    handLBone.transform.localPosition.z);

            handRBone.transform.localPosition =
                new Vector3(
                    handRBone.transform.localPosition.x * lengthRatio,
                    handRBone.transform.localPosition.y,
                    handRBone.transform.localPosition.z);
        }

        /// <summary>
        /// Selects the non-V2 table for the skeleton and returns the two entries whose derived HMD
        /// heights bracket the target, with linear weights. It needs a non-empty BoneDataList; a
        /// single entry makes min equal max, so that entry is always returned.
        /// </summary>
        void FindInterpolationData(float targetHmdHeight, out AvatarCalibrationData.BoneData boneData1, out AvatarCalibrationData.BoneData boneData2,
            out float weight1, out float weight2)
        {
            //Valid data range
            AvatarCalibrationData calibrationData = null;
            switch (AvatarController.AvatarData.AvatarSkeletonType)
            {
                case SkeletonType.Male:
                default:
                    calibrationData = maleCalibrationData;
                    break;
                case SkeletonType.Female:
                    calibrationData = femaleCalibrationData;
                    break;
            }
            float minHmdHeight = calibrationData.BoneDataList[0].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[0].AvatarScale.y;
            float maxHmdHeight = calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].AvatarScale.y;

            //Find the scaler and bone position from calibration data
            //Check if targetHmdHeight is out of range
            if(targetHmdHeight <= minHmdHeight)
            {
                // At or below the first entry, that entry is used alone, so the caller's blend
                // reproduces it exactly.
                boneData1 = boneData2 = calibrationData.BoneDataList[0];
                weight1 = 1;
                weight2 = 0;
                return;
            }
            else if (targetHmdHeight >= maxHmdHeight)
            {
                boneData1 = boneData2 = calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1];
                weight1 = 1;
                weight2 = 0;
                return;
            }

            // Linear search over adjacent pairs; it finds a bracket only when the derived heights
            // rise along the list.
            for(int i = 0; i < calibrationData.BoneDataList.Length - 1; i++)
            {
                float heightData0 = calibrationData.BoneDataList[i].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[i].AvatarScale.y;
                float heightData1 = calibrationData.BoneDataList[i + 1].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[i + 1].AvatarScale.y;

                if(targetHmdHeight >= heightData0 && targetHmdHeight <= heightData1)
                {
                    boneData1 = calibrationData.BoneDataList[i];
                    boneData2 = calibrationData.BoneDataList[i + 1];
                    // The lower entry's weight grows as the target nears it: h0 1.50, h1 1.60 and
                    // target 1.57 give weight1 0.3 and weight2 0.7.
                    weight1 = (heightData1 - targetHmdHeight) / (heightData1 - heightData0);
                    weight2 = 1f - weight1;
                    return;
                }
            }

            // Reached only when no adjacent pair brackets the target, in which case both entries
            // are null and both weights 0.
            boneData1 = null;
            boneData2 = null;
            weight1 = 0;
            weight2 = 0;
        }

        /// <summary>
        /// Same search as FindInterpolationData, over the V2 tables; the clamp in
        /// AdjustAvatarHeight_V2 reads the same tables, so the two stay consistent.
        /// </summary>
        void FindInterpolationData_V2(float targetHmdHeight, out AvatarCalibrationData.BoneData boneData1, out AvatarCalibrationData.BoneData boneData2,
            out float weight1, out float weight2)
        {
            //Valid data range
            AvatarCalibrationData calibrationData = null;
            switch (AvatarController.AvatarData.AvatarSkeletonType)
            {
                case SkeletonType.Male:
                default:
                    calibrationData = maleCalibrationDataV2;
                    break;
                case SkeletonType.Female:
                    calibrationData = femaleCalibrationDataV2;
                    break;
            }
            float minHmdHeight = calibrationData.BoneDataList[0].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[0].AvatarScale.y;
            float maxHmdHeight = calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1].AvatarScale.y;

            //Find the scaler and bone position from calibration data
            //Check if targetHmdHeight is out of range
            if (targetHmdHeight <= minHmdHeight)
            {
                boneData1 = boneData2 = calibrationData.BoneDataList[0];
                weight1 = 1;
                weight2 = 0;
                return;
            }
            else if (targetHmdHeight >= maxHmdHeight)
            {
                boneData1 = boneData2 = calibrationData.BoneDataList[calibrationData.BoneDataList.Length - 1];
                weight1 = 1;
                weight2 = 0;
                return;
            }

            for (int i = 0; i < calibrationData.BoneDataList.Length - 1; i++)
            {
                float heightData0 = calibrationData.BoneDataList[i].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[i].AvatarScale.y;
                float heightData1 = calibrationData.BoneDataList[i + 1].HeadBoneHeight - headToHmdPosition.y * calibrationData.BoneDataList[i + 1].AvatarScale.y;

                if (targetHmdHeight >= heightData0 && targetHmdHeight <= heightData1)
                {
                    boneData1 = calibrationData.BoneDataList[i];
                    boneData2 = calibrationData.BoneDataList[i + 1];
                    weight1 = (heightData1 - targetHmdHeight) / (heightData1 - heightData0);
                    weight2 = 1f - weight1;
                    return;
                }
            }

            boneData1 = null;
            boneData2 = null;
            weight1 = 0;
            weight2 = 0;
        }

#endregion
    }
}
