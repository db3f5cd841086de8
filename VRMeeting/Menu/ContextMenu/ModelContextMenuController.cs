/*
 * Drives one floating context menu bound to a single shared model. It binds the view's buttons and
 * turns each press into an EventBus event that targets the model through its ModelControl. It then
 * refreshes the view's enable and toggle states one frame later. The menu never destroys itself:
 * it raises ToggleModelContextMenuEvent for its model, and the manager, which keeps one controller
 * per model, closes and destroys it. While enabled it listens for teleport, close-model,
 * scale-change and control-status events. It keeps the ratio label in step with the model's scale
 * whichever of initialize or SetMenuView runs first.
 */
using System.Collections;
using CommonComponent;
using UnityEngine;
using UnityEngine.Events;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.UI;
using VRMeeting.Events.Gizmo3D;
using VRMeeting.Events.ContextMenu;
using VRMeeting.Gizmo3D;
using VRMeeting.Events.ModelInteraction;

namespace VRMeeting.Menu.ContextMenu {
    public class ModelContextMenuController : MenuController {

        #region Private Member
        /// <summary>
        /// Set by SetMenuView and null until the base class supplies the view, so code that can run
        /// earlier checks it first.
        /// </summary>
        private ModelContextMenuView viewCache;
        private GameObject model;
        /// <summary>
        /// Taken from the model in initialize; the button handlers, the refresh and the status
        /// filter read owner, gizmo and rotation state through it.
        /// </summary>
        private ModelControl modelControl;
        #endregion

        #region Public Property
        public GameObject Model {
            get {
                return this.model;
            }
        }
        #endregion

        #region Public Function
        /// <summary>
        /// Called by the manager right after instantiating the menu, so OnEnable has already run by
        /// then. The ratio label is set here only if the view is already cached; otherwise
        /// SetMenuView sets it.
        /// </summary>
        public void initialize(GameObject model) {
            this.model = model;
            this.modelControl = model.GetComponent<ModelControl>();
            
            if(null != viewCache) {
                this.viewCache.SetRatioText(this.modelControl.CurrentRatio);
            }
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Instantiating an active prefab runs OnEnable before initialize, so the button refresh is
        /// deferred a frame instead of reading modelControl now.
        /// </summary>
        private void OnEnable() {
            EventBus.TriggerEvent(new MenuFocusEvent(base.gameObject.name));
            EventBus.StartListeningEvent<StartTeleportingEvent>(OnStartTeleport);
            EventBus.StartListeningEvent<CloseModelCommandEvent>(OnCloseModelCommand);
            EventBus.StartListeningEvent<ModelScaleChangedEvent>(OnModelScaleChanged);
            EventBus.StartListeningEvent<ModelRequestControlStatusChangedEvent>(OnModelRequestControlStatusChanged);
            
            RefreshButtonStatus();

            EventBus.TriggerEvent(new Gizmo3DOpenInteractionMenuEvent());
        }


        /// <summary>
        /// Unsubscribes the same four handlers that OnEnable added, so a disabled or destroyed menu
        /// no longer reacts to bus events.
        /// </summary>
        private void OnDisable() {
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(base.gameObject.name));
            EventBus.StopListeningEvent<StartTeleportingEvent> (OnStartTeleport);
            EventBus.StopListeningEvent<CloseModelCommandEvent>(OnCloseModelCommand);
            EventBus.StopListeningEvent<ModelScaleChangedEvent>(OnModelScaleChanged);
            EventBus.StopListeningEvent<ModelRequestControlStatusChangedEvent>(OnModelRequestControlStatusChanged);
        }

        /// <summary>
        /// Each button GameObject must carry an IVRButton component, since
        /// SetButtonOnPressdFunction reads it without a check.
        /// </summary>
        protected override void SetMenuView(MenuView view) {
            viewCache = view as ModelContextMenuView;
            if (null != modelControl) {
                viewCache.SetRatioText(modelControl.CurrentRatio);
            }
            SetButtonOnPressdFunction(viewCache.CloseContextMenuBtn, OnCloseContextMenuBtnClick);
            SetButtonOnPressdFunction(viewCache.UnloadBtn, OnUnshareBtnClick);
            SetButtonOnPressdFunction(viewCache.HideGizmoBtn, OnHideGizmoBtnClick);
            SetButtonOnPressdFunction(viewCache.ResetBtn, OnResetBtnClick);
            SetButtonOnPressdFunction(viewCache.AutoRotateBtn, OnAutoRotBtnClick);
            SetButtonOnPressdFunction(viewCache.SnapGridBtn, OnSnapBtnClick);
            SetButtonOnPressdFunction(viewCache.WorldSpaceBtn, OnSpaceBtnClick);
            SetButtonOnPressdFunction(viewCache.Scale_1_16_Btn, OnScale1_16xBtnClick);
            SetButtonOnPressdFunction(viewCache.Scale_1_2_Btn, OnScale1_2xBtnClick);
            SetButtonOnPressdFunction(viewCache.Scale_1_Btn, OnScale1xBtnClick);
            SetButtonOnPressdFunction(viewCache.Scale_2_Btn, OnScale2xBtnClick);
        }

        private void SetButtonOnPressdFunction(GameObject btn, UnityAction function) {
            btn.GetComponent<IVRButton>().OnPressedEvent.AddListener(function);
        }

        protected override void CreateMenuModel() {
            //Nothing
        }

        /// <summary>
        /// Any teleport start closes the menu through the manager's toggle path.
        /// </summary>
        private void OnStartTeleport(StartTeleportingEvent inEvent) {
            CloseContextMenu();
        }

        /// <summary>
        /// Guards every button handler; model stays null until initialize runs.
        /// </summary>
        private bool CheckeCurrentModelExisting() {
            return null != model;
        }

        #region State Refresh
        private void RefreshButtonStatus() {
            StartCoroutine(_RefreshButtonStatus());
        }
        /// <summary>
        /// Every handler calls RefreshButtonStatus after raising its event, so the view reads
        /// modelControl back one frame after the change was requested. Each call starts its own
        /// coroutine.
        /// </summary>
        private IEnumerator _RefreshButtonStatus() {
            // Wait one frame for making sure everything was initialized.
            // (especially the gizmo and label)
            yield return null;

            this.viewCache.RefreshButtonStatus(this.modelControl);
        }

        /// <summary>
        /// Closing first raises the toggle event while model is still the object the manager keys
        /// this menu by.
        /// </summary>
        private void UnShareModel(bool immediatelyRequest = false) {
            CloseContextMenu();
            ModelViewingDevice.instance.UnShareModel(model, immediatelyRequest);
        }
        #endregion

        #region Button Event
        private void OnCloseContextMenuBtnClick() {
            CloseContextMenu();
        }

        /// <summary>
        /// Raises the same event that opened the menu. Because the manager finds this model's menu
        /// already open, it closes and destroys this controller instead of opening another.
        /// </summary>
        private void CloseContextMenu() {
            EventBus.TriggerEvent(new ToggleModelContextMenuEvent(model));
        }

        private void OnUnshareBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            UnShareModel();
        }

        private void OnModelRequestControlStatusChanged(ModelRequestControlStatusChangedEvent evt) {
            Debug.Log("[ModelContextMenuController][OnModelRequestControlStatusChanged]" );
            // Only status changes for this menu's model, matched by ObjectId, refresh the buttons.
            if(this.modelControl.ObjectId == evt.modelId) {
                this.RefreshButtonStatus();
            }
        }

        private void OnHideGizmoBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());
            
            // Toggle pattern shared by the gizmo, space and snap buttons: read the current flag
            // and request its opposite for the model's control owner. For example, hidden true
            // sends false.
            bool nextIsHideGizmoResult = (!this.modelControl.isHideGizmo);
            EventBus.TriggerEvent(new SetGizmoHiddenEvent(this.modelControl.modelControlOwner, this.model, nextIsHideGizmoResult));
            this.RefreshButtonStatus();
        }

        private void OnSpaceBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            bool nextIsWorldSpaceResult = !this.modelControl.gizmoManager.isUseWorldSpace;
            EventBus.TriggerEvent(new SetWorldSpaceModeEvent(this.modelControl.modelControlOwner, this.model, nextIsWorldSpaceResult));
            this.RefreshButtonStatus();
        }

        private void OnSnapBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            bool nextIsSnapResult = !this.modelControl.gizmoManager.isSpanToGrid;
            EventBus.TriggerEvent(new SetSnapEnabledEvent(this.modelControl.modelControlOwner, this.model, nextIsSnapResult));
            this.RefreshButtonStatus();
        }

        private void OnResetBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            // The three true flags are passed to ResetModelEvent as they stand. The ratio label is
            // not touched here and changes only if a ModelScaleChangedEvent follows.
            EventBus.TriggerEvent(new ResetModelEvent(
                this.modelControl.modelControlOwner, 
                this.model,
                true, 
                true, 
                true
            ));
            this.RefreshButtonStatus();
        }

        private void OnScale2xBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            // Scale buttons each send one fixed factor (2, 1, 0.5 or 1/16). The label is not set
            // here; it follows through OnModelScaleChanged.
            EventBus.TriggerEvent(new ScaleModelEvent(
                this.modelControl.modelControlOwner, 
                this.model,
                2f
            ));

            this.RefreshButtonStatus();
        }

        private void OnScale1xBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            EventBus.TriggerEvent(new ScaleModelEvent(
                this.modelControl.modelControlOwner,
                this.model,
                1f
            ));

            this.RefreshButtonStatus();
        }

        private void OnScale1_2xBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            EventBus.TriggerEvent(new ScaleModelEvent(
                this.modelControl.modelControlOwner,
                this.model,
                0.5f
            ));

            this.RefreshButtonStatus();
        }

        private void OnScale1_16xBtnClick() {
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            // 1 / 16f is float division, giving 0.0625, which SetRatioText shows as 6.25%.
            EventBus.TriggerEvent(new ScaleModelEvent(
                this.modelControl.modelControlOwner,
                this.model,
                1 / 16f
            ));

            this.RefreshButtonStatus();
        }

        private void OnAutoRotBtnClick() {
            Debug.Log("[ModelContextMenuController::OnAutoRotBtnClick] Start");
            if (!CheckeCurrentModelExisting()) { return; }
            EventBus.TriggerEvent(new ClickEvent());

            // Sends the inverse of IsAutoRotating; the view keeps this button disabled while the
            // model has co-owners.
            EventBus.TriggerEvent(new SetModelAutoRotateEvent(
                this.modelControl.modelControlOwner, 
                this.model,
                !this.modelControl.IsAutoRotating
            ));
            this.RefreshButtonStatus();
            Debug.Log("[ModelContextMenuController::OnAutoRotBtnClick] End");
        }

        #endregion

        /// <summary>
        /// Every CloseModelCommandEvent received while enabled unshares this menu's model, passing
        /// the event's immediatelyRequest flag through.
        /// </summary>
        private void OnCloseModelCommand(CloseModelCommandEvent theEvent) {
            this.UnShareModel(theEvent.immediatelyRequest);
            
        }

        private void OnModelScaleChanged(ModelScaleChangedEvent theEvent) {
            // Matching by model reference leaves this label alone when other models change scale.
            // The view check covers events that arrive before SetMenuView.
            if (null != viewCache && theEvent.model == model) {
                this.viewCache.SetRatioText(theEvent.scale);
            }
        }

        #endregion //Private Function
    }
}
