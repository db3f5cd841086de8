/*
 * Keeps at most one model context menu open at a time. A ToggleModelContextMenuEvent for a model
 * either closes that model's open menu or opens a new one in front of the user, closing the
 * current menu first. Open menus are tracked in a map keyed by the model's instance ID as a
 * string. The static Instance points at the most recently awakened manager. Controllers close
 * themselves by raising the same toggle event.
 */
using CommonComponent;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.ContextMenu;

namespace VRMeeting.Menu.ContextMenu {
    public class VRMeetingModelContextMenuManager : MonoBehaviour {

        /// <summary>
        /// ModelContextMenuController<ObjectId, Controller>
        /// </summary>
        private Dictionary<string, ModelContextMenuController> controllerMap = new Dictionary<string, ModelContextMenuController>();
        /// <summary>
        /// Key of the menu opened last; it is cleared on close and on any app state exit.
        /// </summary>
        private string currentInstanceID = string.Empty;

        [SerializeField]
        private GameObject contextMenuPrefab = null;

        private static VRMeetingModelContextMenuManager instance;
        public static VRMeetingModelContextMenuManager Instance {
            get { return VRMeetingModelContextMenuManager.instance; }
        }

        private void Awake() {
            VRMeetingModelContextMenuManager.instance = this;
        }

        private void OnEnable() {
            EventBus.StartListeningEvent<ToggleModelContextMenuEvent>(OnToggleContextMenu);
            EventBus.StartListeningEvent<ExitedAppStateEvent>(OnExitedAppState);
        }

        private void OnDisable() {
            EventBus.StopListeningEvent<ToggleModelContextMenuEvent>(OnToggleContextMenu);
        }

        public bool IsContextMenuOpened (GameObject model) { 
            // Keys are the model's GetInstanceID as a string, so this matches only menus for this
            // exact GameObject.
            return controllerMap.ContainsKey(model.GetInstanceID().ToString());
        }

        public bool IsAnyContextMenuOpened() {
            return controllerMap.Count > 0;
        }

        public int GetContextMenuCount() {
            return controllerMap.Count;
        }

        /// <summary>
        /// The entry leaves the map before Close runs, so the menu counts as closed at once even
        /// though its GameObject is destroyed only when Close calls back. The instanceID must be in
        /// the map, or the indexer throws.
        /// </summary>
        private void CloseContextMenu (string instanceID) {
            ModelContextMenuController controller = controllerMap[instanceID];
            var model = controller.Model;
            // Remove this controller from map first
            controllerMap.Remove(instanceID);

            controller.Close(() => {
                Destroy(controller.gameObject);
            });
            currentInstanceID = string.Empty;
            EventBus.TriggerEvent(new ModelContextMenuClosedEvent(model));
        }
        private void OnToggleContextMenu(ToggleModelContextMenuEvent theEvent) {
            // Opening a menu for a different model first closes the current one, so normally a
            // single entry remains in the map.
            bool isExisting = IsContextMenuOpened(theEvent.model);
            if (!isExisting) {
                if (IsAnyContextMenuOpened()) {
                    if (!string.IsNullOrEmpty(currentInstanceID)) {
                        if (controllerMap.ContainsKey(currentInstanceID)) {
                            CloseContextMenu(currentInstanceID);
                        }
                    }
                }
            }

            string instanceId;
            var modelInstanceId = theEvent.model.GetInstanceID();
            instanceId = modelInstanceId.ToString();
            if (isExisting) {
                CloseContextMenu(instanceId);
                return;
            }
            
            ModelContextMenuController controller = null;
            GameObject menuObj = GameObject.Instantiate(contextMenuPrefab);
            //Get model bounding sphere and view
            var modelControl = theEvent.model.GetComponent<VRMeeting.Gizmo3D.ModelControl>();
            Transform eyeTransform = VRSystem.instance.HmdManager.CameraEyeObj.transform;

            //Calculate menu pos
            BoundingSphere bSphere = modelControl.GizmoBoundingSphere;
            // The eye-to-sphere vector is projected onto the gaze, so only depth along the view
            // counts. The menu sits 0.2 units ahead if that depth is inside the radius, at the gap
            // to the sphere surface if the gap is under 1, and otherwise at 1. For example, depth
            // 1.5 with radius 0.8 puts it 0.7 ahead, and depth 5 with radius 1 keeps it at 1.
            Vector3 dirToModel = bSphere.position - eyeTransform.position;
            dirToModel = Vector3.Project(dirToModel, eyeTransform.forward);
            float distToModel = dirToModel.magnitude;
            float modelRadius = bSphere.radius;
            float distToMenu = 1;
            if (distToModel < modelRadius) {
                //model cover user view
                distToMenu = 0.2f;
            } else if (distToModel - modelRadius < 1) {
                distToMenu = distToModel - modelRadius;
            }
            Vector3 yOffset = -Vector3.up * 0.25f;
            menuObj.transform.position = eyeTransform.position + eyeTransform.forward * distToMenu + yOffset;
            // Looking at a point further along the gaze with the same downward offset makes the
            // menu face the same way as the eye's forward.
            menuObj.transform.LookAt(menuObj.transform.position + eyeTransform.forward * 2 + yOffset);

            controller = menuObj.GetComponent<ModelContextMenuController>();
            // initialize runs after Instantiate, so the controller's OnEnable has already fired by
            // this point.
            controller.initialize(theEvent.model);

            controllerMap.Add(instanceId, controller);
            currentInstanceID = instanceId;
            EventBus.TriggerEvent(new ModelContextMenuOpenedEvent(theEvent.model));
        }

        private void OnExitedAppState (ExitedAppStateEvent theEvent) {
            // Remove the ContextMenu of current model
            currentInstanceID = string.Empty;
            if(Define.State.MODEL_VIEWING == theEvent.stateJustExited) {
                // Leaving model viewing empties the map, so IsAnyContextMenuOpened and
                // GetContextMenuCount report none afterwards.
                controllerMap.Clear();
            }
        }
    }
}
