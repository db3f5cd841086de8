/*
 * Builds the sync menu prefab from empty objects and attaches it, with a new floating option
 * button prefab, to the sync menu device prefab. It then adds the local mic component to the mic
 * device prefab. The menu's controller sits on the root, while the view, animation handler, mute
 * and settings functions and the two wedges sit under a child view object. Every reference between
 * them is set by name through Wire. Pointer presses reach the functions through persistent
 * listeners stored in the prefab.
 */
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SyncMenu;
using VRMeeting.SyncMenu.CentralFunction;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the room's device prefabs hold (the prefabs VRMeetingOnlineRoomState instantiates for a room): the sync menu
    /// device with its sync menu prefab (controller, view, close animation, mute and settings buttons) and floating option button
    /// prefab, and the local mic device. The sync menu's wedges (closed until their buttons open them) beside its view: the
    /// left one holds the tool buttons, the right one the panel buttons (SyncMenuFunctionsPrefab).
    /// </summary>
    internal static class RoomDevicePrefabs
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            // Both device prefabs come from the given set and are changed in place; nothing is
            // returned.
            FillSyncMenuDevice(devicePrefabs.syncMenuDevicePrefab);
            devicePrefabs.localMicDevicePrefab.AddComponent<LocalMicDevice>();
        }

        private static void FillSyncMenuDevice(GameObject devicePrefab)
        {
            // A new sync menu prefab is made on every call and only reaches the device through its
            // syncMenuPrefab field below.
            GameObject syncMenu = UnityHost.NewPrefab("PDSSyncMenu");
            PDSSyncMenuController controller = syncMenu.AddComponent<PDSSyncMenuController>();
            GameObject view = new GameObject("PDSSyncMenuView");
            view.transform.SetParent(syncMenu.transform, false);
            PDSSyncMenuView syncMenuView = view.AddComponent<PDSSyncMenuView>();
            PDSSyncMenuAnimationHandler animationHandler = view.AddComponent<PDSSyncMenuAnimationHandler>();
            // The animator is added to the view object and given to the handler, and the handler
            // is given to the view.
            VRMeetingStart.Wire(animationHandler, "animator", view.AddComponent<Animator>());
            VRMeetingStart.Wire(syncMenuView, "animationHandler", animationHandler);
            GameObject muteMic = new GameObject("MuteMicFunction");
            muteMic.transform.SetParent(view.transform, false);
            PDSMuteMicFunction muteMicFunction = muteMic.AddComponent<PDSMuteMicFunction>();
            // The mute button shows while the microphone is on; the unmute and the host-locked buttons wait for a mute.
            foreach (string button in new[] { "muteButtonObject", "unmuteButtonObject", "lockedMuteButtonObject" })
            {
                GameObject buttonObject = new GameObject(button);
                buttonObject.transform.SetParent(muteMic.transform, false);
                // Each object is linked to the mute function's field of the same name, so the
                // strings in the array must match those fields.
                buttonObject.SetActive(button == "muteButtonObject");
                VRMeetingStart.Wire(muteMicFunction, button, buttonObject);
            }
            // The pointer's press on the mute button mutes the microphone, on the unmute button turns it on again.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Button(muteMic.transform.Find("muteButtonObject").gameObject).OnPressedEvent, muteMicFunction.MuteSelfMic);
            // Only the mute and unmute objects get press listeners; the locked button gets none
            // here.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Button(muteMic.transform.Find("unmuteButtonObject").gameObject).OnPressedEvent, muteMicFunction.UnmuteSelfMic);
            GameObject settings = new GameObject("SettingsFunction");
            settings.transform.SetParent(view.transform, false);
            PDSSettingsFunction settingsFunction = settings.AddComponent<PDSSettingsFunction>();
            // The pointer's press on it opens the settings menu.
            GameObject settingsButton = new GameObject("collider");
            settingsButton.transform.SetParent(settings.transform, false);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Button(settingsButton).OnPressedEvent, settingsFunction.CreateSettingsMenu);
            // The side is carried as x = -1 for the left wedge or 1 for the right. The wedge sits
            // at 0.35·x on the view (−0.35 or 0.35), and its opening button at 0.15·x (−0.15 or
            // 0.15). PressButton receives a function that ignores its argument and returns that
            // side's toggle on the controller.
            foreach (var (wedge, x, openClose) in new (string, float, UnityEngine.Events.UnityAction<CommonComponent.Hand, CommonComponent.InputInfo>)[]
                { ("leftWedge", -1f, controller.OpenCloseLeftWedge), ("rightWedge", 1f, controller.OpenCloseRightWedge) })
            {
                GameObject wedgeObject = new GameObject(wedge);
                wedgeObject.transform.SetParent(view.transform, false);
                wedgeObject.transform.localPosition = new Vector3(0.35f * x, 0f, 0f);
                // Each wedge starts inactive and is linked to the controller's field named after
                // it.
                wedgeObject.SetActive(false);
                VRMeetingStart.Wire(controller, wedge, wedgeObject);
                SyncMenuFunctionsPrefab.PressButton(view.transform, wedge + "Button", 0.15f * x, _ => openClose);
            }

            GameObject optionButton = UnityHost.NewPrefab("PDSFloatingOptionButton");
            optionButton.AddComponent<PDSFloatingOptionButtonController>();

            // The device component goes on the given prefab and holds both new prefabs; the option
            // button carries only its controller.
            PDSSyncMenuPocDevice device = devicePrefab.AddComponent<PDSSyncMenuPocDevice>();
            VRMeetingStart.Wire(device, "syncMenuPrefab", syncMenu);
            VRMeetingStart.Wire(device, "optionButtonPrefab", optionButton);
        }
    }
}
