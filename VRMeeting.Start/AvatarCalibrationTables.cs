#if AVATAR_ROOM
using System.Reflection;
using LanneVo;
using LanneVo.AvatarCreator;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The avatar SDK's calibration tables (Resources AvatarSettings/Calibration/{Male,Female}AvatarCalibrationData and
    /// their _V2), which BoneAdjustedCalibrationController loads to fit an avatar to the user's height: the generator's
    /// avatar body measured at scales 0.5 to 1.5 (head bone height above its root). The body keeps its bone layout at
    /// every scale, so no bone is listed; it is the one body for both skeleton types.
    /// </summary>
    public static class AvatarCalibrationTables
    {
        public static void Register(AvatarGenerator generator)
        {
            AvatarBase body = (AvatarBase)typeof(AvatarGenerator).GetField("avatarBodyPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(generator);
            Transform head = body.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
            float headHeight = body.transform.InverseTransformPoint(head.position).y;
            AvatarCalibrationData table = ScriptableObject.CreateInstance<AvatarCalibrationData>();
            table.BoneDataList = new AvatarCalibrationData.BoneData[3];
            for (int i = 0; i < 3; i++)
            {
                float scale = 0.5f + 0.5f * i;
                table.BoneDataList[i] = new AvatarCalibrationData.BoneData { HeadBoneHeight = headHeight * scale, AvatarScale = Vector3.one * scale, BoneInformation = new AvatarCalibrationData.SingleBoneData[0] };
            }
            foreach (string name in new[] { "MaleAvatarCalibrationData", "FemaleAvatarCalibrationData", "MaleAvatarCalibrationData_V2", "FemaleAvatarCalibrationData_V2" })
            {
                Resources.Register("AvatarSettings/Calibration/" + name, table);
            }
        }
    }
}
#endif
