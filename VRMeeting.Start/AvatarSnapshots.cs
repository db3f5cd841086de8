/*
 * Adds the avatar snapshot manager to the given root and fills its two lists. The first has one
 * entry per headset device enum value, each with a blank 64 by 64 icon sprite. The second has one
 * head snapshot entry per preset avatar, whose index, gender and file name all come from its
 * position in PresetGenders.
 */
using System;
using CommonComponent;
using LanneVo.AvatarCreator;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The avatar snapshot manager of the app root as the scene holds it: an icon per headset device and the head
    /// snapshot of each preset avatar (the avatar index a user without a custom avatar has), the gender its preset has.
    /// </summary>
    public static class AvatarSnapshots
    {
        private const int SnapshotSize = 64;
        // The genders of the preset avatars (NewLobbyAvatarPrefabs: 1 male, 0 female), by avatar index.
        private static readonly int[] PresetGenders = { 1, 0 };

        public static void AddTo(GameObject root)
        {
            VRMeetingAvatarSnapshotManager manager = root.AddComponent<VRMeetingAvatarSnapshotManager>();
            // Enum.GetValues yields every value of VRHeadSetDevice, so a value added to the enum
            // gets an entry here with no other change.
            Array devices = Enum.GetValues(typeof(VRHeadSetDevice));
            var headSets = new VRMeetingAvatarSnapshotManager.HeadSetDeviceData[devices.Length];
            for (int i = 0; i < devices.Length; i++)
            {
                VRHeadSetDevice device = (VRHeadSetDevice)devices.GetValue(i);
                Texture2D icon = new Texture2D(SnapshotSize, SnapshotSize) { name = device + "Icon" };
                headSets[i] = new VRMeetingAvatarSnapshotManager.HeadSetDeviceData
                {
                    headSetDevice = device,
                    deviceIcon = Sprite.Create(icon, new Rect(0, 0, SnapshotSize, SnapshotSize), new Vector2(0.5f, 0.5f)),
                };
            }
            VRMeetingStart.Wire(manager, "headSetDeviceDatas", headSets);

            var presets = new VRMeetingAvatarSnapshotManager.HandmadeAvatarSnapshotData[PresetGenders.Length];
            for (int i = 0; i < presets.Length; i++)
            {
                // Example: i = 1 gives index 1, gender 0, file name PresetAvatar1 and a texture
                // named PresetAvatar1Head.
                presets[i] = new VRMeetingAvatarSnapshotManager.HandmadeAvatarSnapshotData
                {
                    avatarType = AvatarType.Facial,
                    index = i,
                    genderIdx = PresetGenders[i],
                    avatarSnapshotFile = "PresetAvatar" + i,
                    snapshotTex = new Texture2D(SnapshotSize, SnapshotSize) { name = "PresetAvatar" + i + "Head" },
                };
            }
            VRMeetingStart.Wire(manager, "handmadeAvatarSnapshotDatas", presets);
        }
    }
}
