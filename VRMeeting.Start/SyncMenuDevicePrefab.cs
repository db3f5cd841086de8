using UnityEngine;
using VRMeeting.SyncMenu;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the sync menu device prefab holds (the prefab VRMeetingOnlineRoomState instantiates for a room): the device
    /// with its sync menu prefab (controller, view and close animation) and the floating option button prefab.
    /// </summary>
    internal static class SyncMenuDevicePrefab
    {
        public static void Fill(GameObject devicePrefab)
        {
            GameObject syncMenu = UnityHost.NewPrefab("PDSSyncMenu");
            syncMenu.AddComponent<PDSSyncMenuController>();
            GameObject view = new GameObject("PDSSyncMenuView");
            view.transform.SetParent(syncMenu.transform, false);
            PDSSyncMenuView syncMenuView = view.AddComponent<PDSSyncMenuView>();
            PDSSyncMenuAnimationHandler animationHandler = view.AddComponent<PDSSyncMenuAnimationHandler>();
            VRMeetingStart.Wire(animationHandler, "animator", view.AddComponent<Animator>());
            VRMeetingStart.Wire(syncMenuView, "animationHandler", animationHandler);

            GameObject optionButton = UnityHost.NewPrefab("PDSFloatingOptionButton");
            optionButton.AddComponent<PDSFloatingOptionButtonController>();

            PDSSyncMenuPocDevice device = devicePrefab.AddComponent<PDSSyncMenuPocDevice>();
            VRMeetingStart.Wire(device, "syncMenuPrefab", syncMenu);
            VRMeetingStart.Wire(device, "optionButtonPrefab", optionButton);
        }
    }
}
