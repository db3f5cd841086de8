/*
 * A ScriptableObject asset of per-height skeleton measurements. Each BoneData entry holds its
 * head-bone height, an overall scale, segment lengths and per-bone local positions and scales. It
 * is stored only as data, with no logic of its own.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>
    /// Bone layouts of a skeleton measured at several heights (ordered by head bone height); calibration interpolates
    /// the two layouts around the user's height.
    /// </summary>
    public class AvatarCalibrationData : ScriptableObject
    {
        public BoneData[] BoneDataList;

        [System.Serializable]
        public class BoneData
        {
            public float HeadBoneHeight;
            /// <summary>
            /// Defaults to unit scale, so an entry newly added in the inspector leaves the avatar
            /// unscaled.
            /// </summary>
            public Vector3 AvatarScale = Vector3.one;
            public float HipsToSpineLength;
            public float SpineLength;
            public float ChestLength;
            public float UpperChestLength;
            public float ShoulderLength;
            public float UpperArmLength;
            public float LowerArmLength1;
            public float LowerArmLength2;
            public float UpperLegLength;
            public float LowerLegLength;
            /// <summary>
            /// Per-bone overrides identified by BoneName, each with its own local position and
            /// scale.
            /// </summary>
            public SingleBoneData[] BoneInformation;
        }

        [System.Serializable]
        public class SingleBoneData
        {
            public string BoneName;
            public Vector3 LocalPosition;
            /// <summary>
            /// Defaults to unit scale, like AvatarScale.
            /// </summary>
            public Vector3 LocalScale = Vector3.one;
        }
    }
}
