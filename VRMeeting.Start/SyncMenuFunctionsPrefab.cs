using System.Reflection;
using CommonComponent;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using VRMeeting.SyncMenu;
using VRMeeting.SyncMenu.CentralFunction;
using VRMeeting.SyncMenu.Tool;

namespace VRMeeting.Start
{
    /// <summary>
    /// The sync menu's room information button, clock, drawing pen button and camera button on its view (beside the mute
    /// and settings functions), and the file browser, virtual desktop, host control and whiteboard panel buttons in its right wedge.
    /// </summary>
    internal static class SyncMenuFunctionsPrefab
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            Transform view = View(devicePrefabs);

            GameObject roomInfo = Child(view, "RoomInfoFunction");
            PDSRoomInfoFunction roomInfoFunction = roomInfo.AddComponent<PDSRoomInfoFunction>();
            VRMeetingStart.Wire(roomInfoFunction, "normalStateObject", Child(roomInfo.transform, "normal"));
            GameObject roomInfoButton = Child(roomInfo.transform, "collider");
            VRMeetingStart.Wire(roomInfoFunction, "colliderObject", roomInfoButton);
            // The pointer's press on it shows the room information.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Button(roomInfoButton).OnPressedEvent, roomInfoFunction.ShowRoomInfoDialog);
            VRMeetingStart.Wire(roomInfoFunction, "disabledStateObject", Child(roomInfo.transform, "disabled"));
            VRMeetingStart.Wire(roomInfoFunction, "hintText", Child(roomInfo.transform, "hintText").AddComponent<TextMeshProUGUI>());

            GameObject time = Child(view, "TimeMenu");
            PDSTimeMenuView timeView = time.AddComponent<PDSTimeMenuView>();
            foreach (string field in new[] { "timeTextField", "amPmTextField", "dateTextField" })
            {
                VRMeetingStart.Wire(timeView, field, Child(time.transform, field).AddComponent<TextMeshPro>());
            }
            time.AddComponent<PDSTimeMenuController>();

            VRMeetingStart.Wire(view.GetComponent<PDSSyncMenuView>(), "drawingPenToolButtonMenuController", ToolButton<PDSDrawingPenToolButtonMenuController>(view, "DrawingPenToolButton", -0.1f));
            VRMeetingStart.Wire(view.GetComponent<PDSSyncMenuView>(), "cameraToolButtonMenuController", ToolButton<PDSCameraToolButtonMenuController>(view, "CameraToolButton", 0.1f));

            PDSSyncMenuController syncMenu = view.parent.GetComponent<PDSSyncMenuController>();
            Transform panels = view.Find("rightWedge");
            PressButton(panels, "FileBrowserPanelButton", -0.1f, _ => syncMenu.OpenFileBrowserPanel);
            PressButton(panels, "VirtualDesktopPanelButton", 0f, _ => syncMenu.OpenVirtualDesktopPanel);
            PressButton(panels, "HostControlPanelButton", 0.1f, _ => syncMenu.OpenHostControlPanel);
            PressButton(panels, "WhiteboardPanelButton", 0.2f, _ => syncMenu.OpenWhiteboardPanel);
        }

        /// <summary>
        /// A tool button of the sync menu, in the row of tools of its left wedge: a box on the UI layer the laser pointers
        /// hit, whose trigger press selects the tool for the pressing hand.
        /// </summary>
        internal static T ToolButton<T>(Transform view, string name, float x) where T : PDSIToolButtonMenuController
        {
            return PressButton(view.Find("leftWedge"), name, x, button => button.AddComponent<T>().SelectOnTool).GetComponent<T>();
        }

        /// <summary>A button of the sync menu in a row: a box on the UI layer the laser pointers hit, whose trigger press
        /// calls what press gives for the button, with the pressing hand.</summary>
        internal static GameObject PressButton(Transform row, string name, float x, System.Func<GameObject, UnityAction<Hand, InputInfo>> press)
        {
            GameObject button = Child(row, name);
            button.transform.localPosition = new Vector3(x, 0f, 0f);
            button.AddComponent<BoxCollider>().size = new Vector3(0.08f, 0.08f, 0.01f);
            UnityAction<Hand, InputInfo> pressed = press(button);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Pointable(button).press.triggerPressDownEvents, pressed);
            return button;
        }

        /// <summary>The sync menu prefab's view, which the sync menu's functions sit on.</summary>
        internal static Transform View(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            PDSSyncMenuPocDevice syncMenuDevice = devicePrefabs.syncMenuDevicePrefab.GetComponent<PDSSyncMenuPocDevice>();
            GameObject syncMenu = (GameObject)typeof(PDSSyncMenuPocDevice)
                .GetField("syncMenuPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(syncMenuDevice);
            return syncMenu.GetComponentInChildren<PDSSyncMenuView>(true).transform;
        }

        internal static GameObject Child(Transform parent, string name)
        {
            return WindowsPrefabs.Child(parent.gameObject, name);
        }
    }
}
