/*
 * Builds the model context menu prefab in code and hands it to a context menu manager that is
 * added to the model viewing device prefab. Every public GameObject field of ModelContextMenuView
 * is filled, by reflection, with a button child of the same name, so adding such a field adds a
 * button. The ratio text and the controller are attached separately.
 */
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Menu.ContextMenu;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The context menu of a shared 3D model (opened by clicking one of the model's gizmo handles): its view's buttons
    /// (close, unshare, hide gizmo, reset, auto-rotate, snap, world space, the four scales) and ratio text, and the
    /// context menu manager that opens it, on the model viewing device.
    /// </summary>
    internal static class ModelContextMenuPrefab
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject menu = UnityHost.NewPrefab("ModelContextMenu");
            ModelContextMenuView view = menu.AddComponent<ModelContextMenuView>();
            // GetFields with no binding flags returns only public fields, so a non-public
            // GameObject field of the view is left unset.
            foreach (System.Reflection.FieldInfo field in typeof(ModelContextMenuView).GetFields())
            {
                if (field.FieldType == typeof(GameObject))
                {
                    // The child's name is exactly the field's name, and the field holds the
                    // button's GameObject rather than the button component.
                    field.SetValue(view, VRMeetingStart.Button(Child(menu, field.Name)).gameObject);
                }
            }
            view.ratioText = Child(menu, "RatioText").AddComponent<TextMeshProUGUI>();
            menu.AddComponent<ModelContextMenuController>();

            GameObject device = prefabManager.DevicePrefabsCategory.modelViewingDevicePrefab;
            // The manager receives the menu through its contextMenuPrefab field, which is set by
            // name.
            VRMeetingStart.Wire(device.AddComponent<VRMeetingModelContextMenuManager>(), "contextMenuPrefab", menu);
        }
    }
}
