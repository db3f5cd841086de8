/*
 * Adds a LaserPenDevice to the laser pen device prefab. It then reads the sync menu prefab by
 * reflection from a non-public syncMenuPrefab field of the PDSSyncMenuPocDevice on the sync menu
 * device prefab. Last, it puts a laser pen tool button under that menu's view, including an
 * inactive view.
 */
using System.Reflection;
using UnityEngine;
using VRMeeting.LaserPen;
using VRMeeting.SyncMenu;
using VRMeeting.SyncMenu.Tool;

namespace VRMeeting.Start
{
    /// <summary>
    /// The laser pen device prefab (VRMeetingOnlineRoomState instantiates it for a room) and the laser pen button on the
    /// sync menu's view.
    /// </summary>
    internal static class LaserPenPrefabs
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            devicePrefabs.laserPenPrefab.AddComponent<LaserPenDevice>();

            PDSSyncMenuPocDevice syncMenuDevice = devicePrefabs.syncMenuDevicePrefab.GetComponent<PDSSyncMenuPocDevice>();
            // GetField yields null when no non-public instance field has this name, and GetValue
            // then throws.
            GameObject syncMenu = (GameObject)typeof(PDSSyncMenuPocDevice)
                .GetField("syncMenuPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(syncMenuDevice);
            PDSSyncMenuView view = syncMenu.GetComponentInChildren<PDSSyncMenuView>(true);
            VRMeetingStart.Wire(view, "laserPenToolButtonMenuController", SyncMenuFunctionsPrefab.ToolButton<PDSLaserPenToolButtonMenuController>(view.transform, "LaserPenToolButton", 0f));
        }
    }
}
