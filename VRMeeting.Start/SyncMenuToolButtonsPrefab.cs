using System.Reflection;
using UnityEngine;
using VRMeeting.SyncMenu;
using VRMeeting.SyncMenu.Tool;

namespace VRMeeting.Start
{
    /// <summary>
    /// The drawing pen button on the sync menu's view (beside the laser pen button).
    /// </summary>
    internal static class SyncMenuToolButtonsPrefab
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            PDSSyncMenuPocDevice syncMenuDevice = devicePrefabs.syncMenuDevicePrefab.GetComponent<PDSSyncMenuPocDevice>();
            GameObject syncMenu = (GameObject)typeof(PDSSyncMenuPocDevice)
                .GetField("syncMenuPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(syncMenuDevice);
            PDSSyncMenuView view = syncMenu.GetComponentInChildren<PDSSyncMenuView>(true);
            GameObject button = new GameObject("DrawingPenToolButton");
            button.transform.SetParent(view.transform, false);
            VRMeetingStart.Wire(view, "drawingPenToolButtonMenuController", button.AddComponent<PDSDrawingPenToolButtonMenuController>());
        }
    }
}
