using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The collaboration tools' device prefabs of the in-meeting prefab set, as the project's prefabs carry them:
    /// VRMeetingOnlineRoomState instantiates each when the room is entered.
    /// </summary>
    internal static class CollabDevicePrefabs
    {
        public static void Build(VRMeetingPrefabManager.DevicePrefabs devices)
        {
            devices.hostControlDevicePrefab.AddComponent<HostControl.HostControlDevice>();
        }
    }
}
