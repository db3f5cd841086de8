/*
 * Wires the path for opening a model across three prefabs. Each model file preview in the stack UI
 * device's panel templates gets its open button and click handler. A new placing menu with a
 * parabola pointer is attached to the model viewing device through a ModelPlacingManager. The
 * shared CommonPrefabSettings asset is pointed at the prefab manager's model loading menu. The
 * panel templates are reached through a field looked up by name, so the name panelTemplates must
 * match the factory's field.
 */
using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.Panel;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// Opening a 3D model from the file browser: the model preview's open button, the placing menu (the parabola
    /// pointer with its line and hub, the view and controller) and its manager on the model viewing device, and the
    /// loading board the placing menu shows where the model will land.
    /// </summary>
    internal static class ModelPlacingPrefabs
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            // The file browser is the stack UI device's panel template.
            PDSUiObjPanelFactory panels = prefabManager.DevicePrefabsCategory.pdsStackUiDevicePrefab.GetComponent<PDSUiObjPanelFactory>();
            // Both the public and non-public flags are given, so the lookup finds panelTemplates
            // whatever its access.
            foreach (GameObject panel in (GameObject[])typeof(PDSUiObjPanelFactory).GetField("panelTemplates", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(panels))
            {
                // Passing true also finds previews on inactive objects inside a template.
                foreach (PDSFileDisplayerForModel preview in panel.GetComponentsInChildren<PDSFileDisplayerForModel>(true))
                {
                    // The button field and the click hookup on the next line both rely on the
                    // child named OpenBtn, so the two names must agree.
                    VRMeetingStart.Wire(preview, "openBtn", VRMeetingStart.Button(Child(preview.gameObject, "OpenBtn")));
                    VRMeetingStart.WireClicks(preview.transform, ("OpenBtn", preview.OnOpenBtnClick));
                }
            }

            GameObject menu = UnityHost.NewPrefab("ModelPlacingMenu");
            ParabolaPositionPointer pointer = menu.AddComponent<ParabolaPositionPointer>();
            // Pointer and Hub are child objects created under the menu for the pointer's pointerGo
            // and hubGo fields.
            VRMeetingStart.Wire(pointer, "pointerGo", Child(menu, "Pointer"));
            VRMeetingStart.Wire(pointer, "hubGo", Child(menu, "Hub"));
            menu.AddComponent<ModelPlacingMenuView>();
            menu.AddComponent<ModelPlacingMenuController>();
            GameObject device = prefabManager.DevicePrefabsCategory.modelViewingDevicePrefab;
            VRMeetingStart.Wire(device.AddComponent<ModelPlacingManager>(), "modelPlacingMenuPrefab", menu);

            CommonPrefabSettings common = Resources.Load<CommonPrefabSettings>("PrefabSettings/CommonPrefabSettings");
            // Resources.Load returns the loaded asset itself, so any other code that loads
            // CommonPrefabSettings sees this menu too.
            common.TBDPrefabsCategory.modelLoadingMenuPrefab = prefabManager.MenuPrefabsCategory.modelLoadingMenuPrefab;
        }
    }
}
