/*
 * Builds the model viewing parts in code. It makes a Gizmo3D prefab with a GizmoManager and move,
 * rotate and scale handles, a ModelControl prefab that points at that gizmo, and a laser pointer
 * reticle prefab. The model control and reticle go to the ModelControlHelper on the model viewing
 * device prefab. It also fills the model loading board and the request-control card with their
 * controllers and views, and ends with ModelContextMenuPrefab.Fill.
 */
using UnityEngine;
using VRMeeting.Gizmo3D;
using VRMeeting.Menu;
using VRMeeting.ModelInteraction;
using VRMeeting.Multiplayer;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the scene's prefabs of the media part hold, given to the blank prefabs of the prefab manager: the model
    /// viewing device (the online room state instantiates it) with its model control helper, the model control
    /// prefab with its gizmo (move, rotate and scale handles), the transform sync of the shared models, the model loading board and the card the
    /// model owner sees when someone asks to control a model.
    /// </summary>
    internal static class MediaPrefabs
    {
        // A handle of the gizmo: its transform control and the draggable the pointer or hand drags it with; a small box at
        // its place on the gizmo (in units of the gizmo's size, inside the box the hand's ray must stay in for the gizmo to
        // show), on the UI layer the laser pointers hit, is what they hover.
        private static void AddHandle<T>(GameObject gizmo, string name, Vector3 place) where T : TransformControl
        {
            // Parented with worldPositionStays false, so localPosition is an offset from the
            // gizmo's origin in the gizmo's own units.
            GameObject handle = new GameObject(name);
            handle.transform.SetParent(gizmo.transform, false);
            handle.transform.localPosition = place;
            handle.layer = LayerMask.NameToLayer("UI");
            // A cube 0.1 on each side: the move handle at x 0.4 covers x 0.35 to 0.45.
            handle.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            handle.AddComponent<T>();
            handle.AddComponent<GizmoHandleDraggable>();
        }

        internal static void Equip(VRMeetingPrefabManager prefabManager)
        {
            // The gizmo is built first because the ModelControl prefab takes it as its
            // gizmoPrefab.
            GameObject gizmo = UnityHost.NewPrefab("Gizmo3D");
            gizmo.AddComponent<GizmoManager>();
            // The move arrow's tip on the right (+x), the rotate handle on top (+y), the scale box at the top right corner.
            AddHandle<PositionPoint>(gizmo, "MovePoint", new Vector3(0.4f, 0f, 0f));
            AddHandle<RotatePoint>(gizmo, "RotatePoint", new Vector3(0f, 0.4f, 0f));
            AddHandle<ScalePoint>(gizmo, "ScalePoint", new Vector3(0.4f, 0.4f, 0f));

            GameObject modelControl = UnityHost.NewPrefab("ModelControl");
            VRMeetingStart.Wire(modelControl.AddComponent<ModelControl>(), "gizmoPrefab", gizmo);

            GameObject reticle = UnityHost.NewPrefab("LaserPointerReticle");
            reticle.AddComponent<LaserPointerReticle>();

            GameObject device = prefabManager.DevicePrefabsCategory.modelViewingDevicePrefab;
            ModelControlHelper helper = device.AddComponent<ModelControlHelper>();
            // modelControlPrefab is set directly, while the reticle goes through Wire by field
            // name.
            helper.modelControlPrefab = modelControl;
            VRMeetingStart.Wire(helper, "laserPointerReticlePrefab", reticle);
            device.AddComponent<ModelViewingDevice>();

            GameObject loadingBoard = prefabManager.MenuPrefabsCategory.modelLoadingMenuPrefab;
            // The loading board's view and controller sit on one object, and the view is passed
            // into the controller's view field.
            VRMeetingStart.Wire(loadingBoard.AddComponent<ModelLoadingBoardMenuController>(), "view", loadingBoard.AddComponent<ModelLoadingBoardMenuView>());

            GameObject requestControl = prefabManager.MenuPrefabsCategory.request3DModelControlUiPrefab;
            Request3DModelControlUiController requestController = requestControl.AddComponent<Request3DModelControlUiController>();
            VRMeetingStart.Wire(requestController, "menuView", RequestControlPrefabs.CardView<Request3DModelControlUiView>(requestControl));
            // The card's accept and cancel buttons (the view's acceptBtn and cancelBtn) answer the request.
            VRMeetingStart.WireClicks(requestControl.transform, ("acceptBtn", requestController.OnAcceptBtnClick), ("cancelBtn", requestController.OnRejectBtnClick));
            // The context menu is filled last from the same prefab manager.
            ModelContextMenuPrefab.Fill(prefabManager);
        }
    }
}
