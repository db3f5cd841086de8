/*
 * Decides every frame whether each hand's laser pointer is shown, using flags that event handlers
 * keep up to date. Handlers registered in OnEnable count focused menus and record which tools or
 * interactions are active on each hand. Each Update, CheckLaserPointer folds all of this into one
 * boolean per hand. ShowLaserPointer then applies those booleans to the controller pointers, the
 * hand-tracking pointers and the shared ray layer masks. A pointer appears only while some menu is
 * focused and nothing on that hand, nor any shared blocker, claims it.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Events.LaserPen;
using VRMeeting.Events.Draw3D;
using VRMeeting.Events.UI;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.ModelPlacing;
using VRMeeting.Events.Gizmo3D;
using VRMeeting.Events.Emoji;
using VRMeeting.PrivateTalk;
using VRMeeting.Events.Handshake;
using VRMeeting.Events.Annotation;
using VRMeeting.Events.PDS;
using VRMeeting.Altatro.Events;
using VRMeeting.AvatarCollider;
using VRMeeting.Events.Video360;


namespace VRMeeting
{
    /// <summary>
    /// Scene-wide component reached through the static instance property. All of its state lives in
    /// fields fed by events, so the pointer decision is only as current as the last event it
    /// received while enabled.
    /// </summary>
    public class VRMeetingControllerLaserPointerManager : MonoBehaviour
    {
        /// <summary>
        /// Updated by ControllerManagerInputFocusChangedEvent. It starts true, so pointers can
        /// appear before any such event arrives; while it is false, both pointers stay closed.
        /// </summary>
        [SerializeField]
        private bool inInputFocus = true;
        /// <summary>
        /// Cache behind the instance property, filled lazily by a scene search on first access
        /// rather than assigned in Awake.
        /// </summary>
        private static VRMeetingControllerLaserPointerManager controllerLaserPointerMgr = null;
        private bool isLaserPointerOpen = false;
		/// <summary>
		/// While true, CheckLaserPointer keeps both pointers closed whatever the menu focus is. It
		/// is written only through the IsViewerMode setter, and CloseAllTools leaves it alone.
		/// </summary>
		private bool isViewerMode = false;
        public bool IsViewerMode
        {
            get
            {
                return isViewerMode;
            }
            // Besides storing the value, the setter logs it. The change is seen on the next
            // Update, when CheckLaserPointer reads the field; no pointer is touched here.
            set
            {
                isViewerMode = value;
                Debug.Log("[VRMeetingControllerLaserPointerManager] isViewerMode:" + isViewerMode);
            }
        }
        /// <summary>
        /// Flipped by the F12 key in Update and read by OnGUI to decide whether the on-screen dump
        /// is drawn.
        /// </summary>
        private bool isDebugging = false;
        /// <summary>
        /// Number of menus currently holding focus, counting overlay menus too. Focus events raise
        /// it by one and leave events lower it by one. Both pointers need it to be nonzero, so
        /// opening the first menu (0 to 1) is what lets pointers appear at all.
        /// </summary>
        [SerializeField]
        private int focusedMenuCount = 0;
        /// <summary>
        /// How many of the focused menus are overlays. Any positive value switches the ray layers
        /// in ShowLaserPointer from UI and Avatar to OverlayUI.
        /// </summary>
        [SerializeField]
        private int overlayMenuCount = 0;
        /// <summary>
        /// Each per-hand flag from here on hides that hand's pointer while true. Each pair is set
        /// and cleared by its own events, and CloseAllTools resets them together.
        /// </summary>
        [SerializeField]
		private bool isLeftScreenCapturerEnabled = false;
		[SerializeField]
		private bool isRightScreenCapturerEnabled = false;
        [SerializeField]
		private bool isLeftLaserPenEnabled = false;
		[SerializeField]
		private bool isRightLaserPenEnabled = false;
		/// <summary>
		/// Shared by both hands. While a teleport point is being searched for, neither pointer
		/// shows.
		/// </summary>
		[SerializeField]
		private bool isTeleporterEnabled = false;
        [SerializeField]
		private bool isLeftDrawingPenEnabled = false;
		[SerializeField]
		private bool isRightDrawingPenEnabled = false;
        /// <summary>
        /// Emoji flags have no separate disable event; one event carries an enable value that both
        /// sets and clears them.
        /// </summary>
        [SerializeField]
        private bool isLeftEmojiEnabled = false;
        [SerializeField]
        private bool isRightEmojiEnabled = false;
        /// <summary>
        /// True while the hand is near gizmo handles, that is between HandCloseGizmoEvent and
        /// HandLeaveGizmoEvent.
        /// </summary>
        [SerializeField]
        private bool isLeftHandCloseGizmoHanles = false;
        [SerializeField]
        private bool isRightHandCloseGizmoHanles = false;
        /// <summary>
        /// Tracked apart from closeness to the handles, so the pointer stays hidden while either
        /// flag is true, for example during a drag that moves the hand away.
        /// </summary>
        [SerializeField]
        private bool isLeftHandDraggingGizmoHandle = false;
        [SerializeField]
        private bool isRightHandDraggingGizmoHandle = false;
        [SerializeField]
        private bool isLeftAnnotationEnabled = false;
        [SerializeField]
        private bool isRightAnnotationEnabled = false;
        /// <summary>
        /// Move and scale grabs on a new annotation have separate flags. Ending one does not end
        /// the other on the same hand.
        /// </summary>
        [SerializeField]
        private bool isLeftHandGrabMoveAnnotation = false;
        [SerializeField]
        private bool isRightHandGrabMoveAnnotation = false;
        [SerializeField]
        private bool isLeftHandGrabScaleAnnotation = false;
        [SerializeField]
        private bool isRightHandGrabScaleAnnotation = false;
        /// <summary>
        /// Shared by both hands, because the handshake event carries no hand. It is true only while
        /// the last handshake sync reported TouchStart.
        /// </summary>
        [SerializeField]
        private bool isHandshaking = false;
        /// <summary>
        /// Set and cleared from the dragHand value of the PDS drag events rather than from a handId
        /// field.
        /// </summary>
        [SerializeField]
        private bool isLeftHandDraggingPdsUi = false;
        [SerializeField]
        private bool isRightHandDraggingPdsUi = false;
        [SerializeField]
        private bool isLeftHandModelPlacingPointerEnabled = false;
        [SerializeField]
        private bool isRightHandModelPlacingPointerEnabled = false;
        /// <summary>
        /// Copied straight from the isPoint value of the per-hand portal preview events.
        /// CloseAllTools does not reset these two flags.
        /// </summary>
        [SerializeField]
        private bool isRightHandPointToPortalPreview = false;
        [SerializeField]
        private bool isLeftHandPointToPortalPreview = false;
        /// <summary>
        /// Shared by both hands. It mirrors the isHide value of HideLaserPointerIn360ModeEvent and
        /// is not reset by CloseAllTools.
        /// </summary>
        [SerializeField]
        private bool isHideIn360Video = false;
        /// <summary>
        /// Returns the cached component and searches the scene only when the cache is empty.
        /// Unity's overloaded boolean test treats a destroyed object as false, so a destroyed
        /// instance also triggers a new search. If no active instance exists, an error is logged
        /// and null is returned, and callers have to cope with null.
        /// </summary>
        public static VRMeetingControllerLaserPointerManager instance
        {
            get
            {
                if (!controllerLaserPointerMgr)
                {
                    controllerLaserPointerMgr = FindObjectOfType(typeof(VRMeetingControllerLaserPointerManager)) as VRMeetingControllerLaserPointerManager;
                    if (!controllerLaserPointerMgr)
                    {
                        Debug.LogError("There need to be one active VRMeetingControllerLaserPointerManager script on a GameObject in your scene.");
                    }
                }
                return controllerLaserPointerMgr;
            }
        }
        /// <summary>
        /// True while at least one overlay menu is focused; ShowLaserPointer uses it to choose
        /// which layers the ray can hit.
        /// </summary>
        private bool IsOverlayMenuFocused
        {
            get {
                return overlayMenuCount > 0;
            }
        }
        /// <summary>
        /// Recomputes pointer visibility every frame, so the event handlers only need to change
        /// flags and never touch pointers themselves. Update only runs while the component is
        /// enabled, so while it is disabled the pointers keep whatever state they last had.
        /// </summary>
        private void Update() 
        {
            CheckLaserPointer();
            // F12 toggles the debug overlay. The full state is written to the log once, on the
            // frame debugging is turned on, not on the frame it is turned off.
            if (Input.GetKeyDown(KeyCode.F12))
            {
                isDebugging = !isDebugging;
                if (isDebugging)
                {
                    PrintDebug();
                }
            }
        }
        /// <summary>
        /// Runs for every GUI event while debugging is on and rebuilds the whole text each time. It
        /// shows only some of the flags and leaves out the annotation, PDS drag, portal and 360
        /// flags.
        /// </summary>
        private void OnGUI()
        {
            if (!isDebugging)
            {
                return;
            }
            string msg = "";
            msg += "Focused Menu Count:        " + focusedMenuCount + '\n';
            msg += "Teleporter Enabled:        " + isTeleporterEnabled + '\n';
            msg += "Is Viewer Mode:            " + isViewerMode + '\n';
            msg += "Hand Shaking:              " + isHandshaking + '\n';
            msg += "Left Screen Capturer Enabled:   " + isLeftScreenCapturerEnabled + '\n';
            msg += "Right Screen Capturer Enabled:   " + isRightScreenCapturerEnabled + '\n';
            msg += "Left Drawing Pen Enabled:  " + isLeftDrawingPenEnabled + '\n';
            msg += "Right Drawing Pen Enabled: " + isRightDrawingPenEnabled + '\n';
            msg += "Left Emoji Enabled:        " + isLeftEmojiEnabled + '\n';
            msg += "Right Emoji Enabled:       " + isRightEmojiEnabled + '\n';
            msg += "LeftHandCloseGizmoHanles:  " + isLeftHandCloseGizmoHanles + '\n';
            msg += "RightHandCloseGizmoHanles: " + isRightHandCloseGizmoHanles + '\n';
            msg += "LeftHandDraggingGizmoHandle:  " + isLeftHandDraggingGizmoHandle + '\n';
            msg += "RightHandDraggingGizmoHandle: " + isRightHandDraggingGizmoHandle + '\n';
            msg += "LeftHandModelPlacingPointerEnable:  " + isLeftHandModelPlacingPointerEnabled + '\n';
            msg += "RightHandModelPlacingPointerEnable: " + isRightHandModelPlacingPointerEnabled + '\n';
            // The red colour applies to the label drawn next. GUI.color stays set for any later
            // GUI drawing in the same pass.
            GUI.color = Color.red;
            GUILayout.Label(msg);
        }
        /// <summary>
        /// Called only from Update, when F12 turns debugging on. Unlike OnGUI, it also logs the PDS
        /// UI drag flags.
        /// </summary>
        private void PrintDebug()
        {
            Debug.Log("[VRMeetingControllerLaserPointerManager] Focused Menu Count: " + focusedMenuCount);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Teleporter Enabled: " + isTeleporterEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Is Viewer Mode: " + isViewerMode);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Hand Shaking: " + isHandshaking);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Left Screen Capturer Enabled: " + isLeftScreenCapturerEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Right Screen Capturer Enabled: " + isRightScreenCapturerEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Left Drawing Pen Enabled: " + isLeftDrawingPenEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Right Drawing Pen Enabled: " + isRightDrawingPenEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Left Emoji Enabled: " + isLeftEmojiEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] Right Emoji Enabled: " + isRightEmojiEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] LeftHandCloseGizmoHanles: " + isLeftHandCloseGizmoHanles);
            Debug.Log("[VRMeetingControllerLaserPointerManager] RightHandCloseGizmoHanles: " + isRightHandCloseGizmoHanles);
            Debug.Log("[VRMeetingControllerLaserPointerManager] LeftHandDraggingGizmoHandle: " + isLeftHandDraggingGizmoHandle);
            Debug.Log("[VRMeetingControllerLaserPointerManager] RightHandDraggingGizmoHandle: " + isRightHandDraggingGizmoHandle); 
            Debug.Log("[VRMeetingControllerLaserPointerManager] LeftHandDraggingPdsUi: " + isLeftHandDraggingPdsUi);
            Debug.Log("[VRMeetingControllerLaserPointerManager] RightHandDraggingPdsUi: " + isRightHandDraggingPdsUi);
            Debug.Log("[VRMeetingControllerLaserPointerManager] LeftHandModelPlacingPointerEnable: " + isLeftHandModelPlacingPointerEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager] RightHandModelPlacingPointerEnable: " + isRightHandModelPlacingPointerEnabled);
        }
        /// <summary>
        /// A hand's pointer opens only if some menu is focused and every blocker is clear. The
        /// shared blockers are teleport search, viewer mode, handshake, the 360 hide flag and lost
        /// input focus, and they close both hands; the remaining blockers apply per hand. For
        /// example, with one menu focused and only the right drawing pen active, left is true and
        /// right is false, so only the left pointer is shown.
        /// </summary>
        private void CheckLaserPointer()
        {
			// Every term is a plain field, so the order has no effect. Adding a new tool means
			// adding a field, its handlers and subscriptions, a term here and in the right-hand
			// expression, and a reset in CloseAllTools.
			bool openLeftLaserPointer = !isTeleporterEnabled
										&& focusedMenuCount != 0 && !isViewerMode && !isHandshaking
										&& !isLeftLaserPenEnabled
										&& !isLeftScreenCapturerEnabled
										&& !isLeftDrawingPenEnabled
                                        && !isLeftEmojiEnabled
                                        && !isLeftHandCloseGizmoHanles
                                        && !isLeftHandDraggingGizmoHandle
                                        && !isLeftAnnotationEnabled
                                        && !isLeftHandDraggingPdsUi
                                        && !isLeftHandModelPlacingPointerEnabled
                                        && !isLeftHandGrabMoveAnnotation
                                        && !isLeftHandGrabScaleAnnotation
                                        && !isLeftHandPointToPortalPreview
                                        && !isHideIn360Video
                                        && inInputFocus;
			// Mirrors the left expression using the right-hand flags. The shared terms have to
			// stay identical in both expressions, or one hand would ignore a global blocker.
			bool openRightLaserPointer = !isTeleporterEnabled
										&& focusedMenuCount != 0 && !isViewerMode && !isHandshaking
										&& !isRightLaserPenEnabled
										&& !isRightScreenCapturerEnabled
										&& !isRightDrawingPenEnabled
                                        && !isRightEmojiEnabled
                                        && !isRightHandCloseGizmoHanles
                                        && !isRightHandDraggingGizmoHandle
                                        && !isRightAnnotationEnabled
                                        && !isRightHandDraggingPdsUi
                                        && !isRightHandModelPlacingPointerEnabled
                                        && !isRightHandGrabMoveAnnotation
                                        && !isRightHandGrabScaleAnnotation
                                        && !isRightHandPointToPortalPreview
                                        && !isHideIn360Video
                                        && inInputFocus;
            // Called every frame, even when nothing changed. ShowLaserPointer calls enable or
            // disable on each pointer it reaches, so the decided state is applied again on every
            // frame.
            ShowLaserPointer(openLeftLaserPointer, openRightLaserPointer);
        }
        /// <summary>
        /// Every subscription here has a matching unsubscribe in OnDisable, so any new handler
        /// belongs in both lists. Events raised while the component is disabled are missed, so
        /// flags can be stale after it is enabled again; for example, a pen disabled in the
        /// meantime stays marked as enabled.
        /// </summary>
        private void OnEnable()
        {
			EventBus.StartListeningEvent<MenuFocusEvent>(OnMenuFocus);
			EventBus.StartListeningEvent<MenuLeaveFocusEvent>(OnMenuLeaveFocus);
			EventBus.StartListeningEvent<OverlayMenuFocusEvent>(OnOverlayMenuFocus);
			EventBus.StartListeningEvent<OverlayMenuLeaveFocusEvent>(OnOverlayMenuLeaveFocus);
			EventBus.StartListeningEvent<EnableScreenCaptureEvent>(OnEnableScreenCapture);
			EventBus.StartListeningEvent<DisableScreenCaptureEvent>(OnDisableScreenCapture);
            EventBus.StartListeningEvent<EnableSelfLaserPenEvent>(OnEnableSelfLaserPen);
            EventBus.StartListeningEvent<DisableSelfLaserPenEvent>(OnDisableSelfLaserPen);
            EventBus.StartListeningEvent<DrawingPenEnableEvent>(OnDrawingPenEnable);
            EventBus.StartListeningEvent<DrawingPenDisableEvent>(OnDrawingPenDisable);
            EventBus.StartListeningEvent<StartSearchingTeleportingPointEvent>(OnStartSearchingTeleportingPoint);
            EventBus.StartListeningEvent<StopSearchingTeleportingPointEvent>(OnStopSearchingTeleportingPoint);
            EventBus.StartListeningEvent<HandCloseGizmoEvent>(OnHandCloseGizmo);
            EventBus.StartListeningEvent<HandLeaveGizmoEvent>(OnHandLeaveGizmo);
            EventBus.StartListeningEvent<StartDragGizmoHandleEvent>(OnStartDragGizmoHandle);
            EventBus.StartListeningEvent<EndDragGizmoHandleEvent>(OnEndDragGizmoHandle);
            EventBus.StartListeningEvent<EnableSelfEmojiControllerEvent>(OnEnableSelfEmojiController);
            EventBus.StartListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);
            EventBus.StartListeningEvent<PDSShowAnnotationToolEvent>(OnPDSShowAnnotationToolEvent);
            EventBus.StartListeningEvent<PDSNewAnnotationStartGrabMoveEvent>(OnPDSNewAnnotationStartGrabMoveEvent);
            EventBus.StartListeningEvent<PDSNewAnnotationEndGrabMoveEvent>(OnPDSNewAnnotationEndGrabMoveEvent);
            EventBus.StartListeningEvent<PDSNewAnnotationStartGrabScaleEvent>(OnPDSNewAnnotationStartGrabScaleEvent);
            EventBus.StartListeningEvent<PDSNewAnnotationEndGrabScaleEvent>(OnPDSNewAnnotationEndGrabScaleEvent);
            EventBus.StartListeningEvent<PDSStartDragUiEvent>(OnPDSStartDragUiEvent);
            EventBus.StartListeningEvent<PDSEndDragUiEvent>(OnPDSEndDragUiEvent);
            EventBus.StartListeningEvent<ModelPlacingMenuEnabledEvent>(OnModelPlacingMenuEnabledEvent);
            EventBus.StartListeningEvent<ModelPlacingMenuDisabledEvent>(OnModelPlacingMenuDisabledEvent);
            EventBus.StartListeningEvent<ControllerManagerInputFocusChangedEvent>(OnControllerManagerInputFocusChanged);
            EventBus.StartListeningEvent<AltatroRightHandPointToPortalPreviewEvent>(OnAltatroRightHandPointToPortalPreviewEvent);
            EventBus.StartListeningEvent<AltatroLeftHandPointToPortalPreviewEvent>(OnAltatroLeftHandPointToPortalPreviewEvent);
			EventBus.StartListeningEvent<HideLaserPointerIn360ModeEvent>(OnHideLaserPointerIn360ModeEvent);
        }
        /// <summary>
        /// Removes exactly the handlers that OnEnable added, passing the same method groups.
        /// </summary>
        private void OnDisable()
        {
			EventBus.StopListeningEvent<MenuFocusEvent>(OnMenuFocus);
			EventBus.StopListeningEvent<MenuLeaveFocusEvent>(OnMenuLeaveFocus);
			EventBus.StopListeningEvent<OverlayMenuFocusEvent>(OnOverlayMenuFocus);
			EventBus.StopListeningEvent<OverlayMenuLeaveFocusEvent>(OnOverlayMenuLeaveFocus);
			EventBus.StopListeningEvent<EnableScreenCaptureEvent>(OnEnableScreenCapture);
			EventBus.StopListeningEvent<DisableScreenCaptureEvent>(OnDisableScreenCapture);
            EventBus.StopListeningEvent<EnableSelfLaserPenEvent>(OnEnableSelfLaserPen);
            EventBus.StopListeningEvent<DisableSelfLaserPenEvent>(OnDisableSelfLaserPen);
            EventBus.StopListeningEvent<DrawingPenEnableEvent>(OnDrawingPenEnable);
            EventBus.StopListeningEvent<DrawingPenDisableEvent>(OnDrawingPenDisable);
            EventBus.StopListeningEvent<StartSearchingTeleportingPointEvent>(OnStartSearchingTeleportingPoint);
            EventBus.StopListeningEvent<StopSearchingTeleportingPointEvent>(OnStopSearchingTeleportingPoint);
            EventBus.StopListeningEvent<HandCloseGizmoEvent>(OnHandCloseGizmo);
            EventBus.StopListeningEvent<HandLeaveGizmoEvent>(OnHandLeaveGizmo);
            EventBus.StopListeningEvent<StartDragGizmoHandleEvent>(OnStartDragGizmoHandle);
            EventBus.StopListeningEvent<EndDragGizmoHandleEvent>(OnEndDragGizmoHandle);
            EventBus.StopListeningEvent<EnableSelfEmojiControllerEvent>(OnEnableSelfEmojiController);
            EventBus.StopListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);
            EventBus.StopListeningEvent<PDSShowAnnotationToolEvent>(OnPDSShowAnnotationToolEvent);
            EventBus.StopListeningEvent<PDSNewAnnotationStartGrabMoveEvent>(OnPDSNewAnnotationStartGrabMoveEvent);
            EventBus.StopListeningEvent<PDSNewAnnotationEndGrabMoveEvent>(OnPDSNewAnnotationEndGrabMoveEvent);
            EventBus.StopListeningEvent<PDSNewAnnotationStartGrabScaleEvent>(OnPDSNewAnnotationStartGrabScaleEvent);
            EventBus.StopListeningEvent<PDSNewAnnotationEndGrabScaleEvent>(OnPDSNewAnnotationEndGrabScaleEvent);
            EventBus.StopListeningEvent<PDSStartDragUiEvent>(OnPDSStartDragUiEvent);
            EventBus.StopListeningEvent<PDSEndDragUiEvent>(OnPDSEndDragUiEvent);
            EventBus.StopListeningEvent<ModelPlacingMenuEnabledEvent>(OnModelPlacingMenuEnabledEvent);
            EventBus.StopListeningEvent<ModelPlacingMenuDisabledEvent>(OnModelPlacingMenuDisabledEvent);
            EventBus.StopListeningEvent<ControllerManagerInputFocusChangedEvent>(OnControllerManagerInputFocusChanged);
            EventBus.StopListeningEvent<AltatroRightHandPointToPortalPreviewEvent>(OnAltatroRightHandPointToPortalPreviewEvent);
            EventBus.StopListeningEvent<AltatroLeftHandPointToPortalPreviewEvent>(OnAltatroLeftHandPointToPortalPreviewEvent);
			EventBus.StopListeningEvent<HideLaserPointerIn360ModeEvent>(OnHideLaserPointerIn360ModeEvent);
        }
        private void LogForDebugging()
        {
        }
        /// <summary>
        /// Adds one per event with no record of which menu it was. Repeated focus events for the
        /// same menu each add one, and each needs its own leave event to bring the count back down.
        /// </summary>
        private void OnMenuFocus(MenuFocusEvent theEvent)
        {
            focusedMenuCount++;
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnMenuFocus] " + theEvent.menuName + " (Menu Count: " + focusedMenuCount + ")");
            LogForDebugging();
        }
        /// <summary>
        /// The overlay event is passed on as a regular menu focus, so an overlay raises both
        /// counts. For example, one normal menu plus one overlay gives a focusedMenuCount of 2 and
        /// an overlayMenuCount of 1.
        /// </summary>
        private void OnOverlayMenuFocus(OverlayMenuFocusEvent theEvent)
        {
            // Going through the regular path means the nonzero test in CheckLaserPointer also
            // counts overlay menus.
            OnMenuFocus(theEvent);
            overlayMenuCount++;
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnOverlayMenuFocus] " + theEvent.menuName + " (Overlay Menu Count: " + overlayMenuCount + ")");
        }
        /// <summary>
        /// Decrements with no lower bound. A leave event without a matching focus event pushes the
        /// count below zero, and this is only reported as an error; the count is not changed back.
        /// </summary>
        private void OnMenuLeaveFocus(MenuLeaveFocusEvent theEvent)
        {
            focusedMenuCount--;
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnMenuLeaveFocus] " + theEvent.menuName + " (Menu Count: " + focusedMenuCount + ")");
            if (focusedMenuCount < 0)
            {
                Debug.LogError("[VRMeetingControllerLaserPointerManager::OnMenuLeaveFocus] Closing " + theEvent.menuName + " make the menu number in the scene become " + focusedMenuCount + ". You need to check because something's wrong.");
            }
            LogForDebugging();
        }
        /// <summary>
        /// Lowers both counts, mirroring OnOverlayMenuFocus. Going from 2 and 1 back to 1 and 0
        /// gives the ray its UI and Avatar layers again on the next Update, while the remaining
        /// menu keeps the pointers on.
        /// </summary>
        private void OnOverlayMenuLeaveFocus(OverlayMenuLeaveFocusEvent theEvent)
        {
            OnMenuLeaveFocus(theEvent);
            overlayMenuCount--;
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnOverlayMenuLeaveFocus] " + theEvent.menuName + " (Overlay Menu Count: " + overlayMenuCount + ")");
            if (overlayMenuCount < 0)
            {
                Debug.LogError("[VRMeetingControllerLaserPointerManager::OnOverlayMenuLeaveFocus] Closing " + theEvent.menuName + " make the overlay menu number in the scene become " + overlayMenuCount + ". You need to check because something's wrong.");
            }
        }
        /// <summary>
        /// Sets only the flag of the hand named in the event; a hand value other than LEFT or RIGHT
        /// changes neither flag. Both flags are logged so the other hand's state is visible as
        /// well.
        /// </summary>
        private void OnDrawingPenEnable(DrawingPenEnableEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftDrawingPenEnabled = true;
            }
            if (theEvent.handId == Hand.RIGHT)
            {
                isRightDrawingPenEnabled = true;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnDrawingPenEnable] isLeftDrawingPenEnabled = " + isLeftDrawingPenEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnDrawingPenEnable] isRightDrawingPenEnabled = " + isRightDrawingPenEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// Clears only the named hand's flag; a pen on the other hand stays recorded as enabled.
        /// </summary>
        private void OnDrawingPenDisable(DrawingPenDisableEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftDrawingPenEnabled = false;
            }
            if (theEvent.handId == Hand.RIGHT)
            {
                isRightDrawingPenEnabled = false;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnDrawingPenDisable] isLeftDrawingPenEnabled = " + isLeftDrawingPenEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnDrawingPenDisable] isRightDrawingPenEnabled = " + isRightDrawingPenEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// Teleport search hides both pointers until the stop event arrives; no hand is tracked
        /// here.
        /// </summary>
        private void OnStartSearchingTeleportingPoint(StartSearchingTeleportingPointEvent theEvent)
        {
            isTeleporterEnabled = true;
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnStartSearchingTeleportingPoint] isTeleporterEnabled = " + isTeleporterEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// Clearing the flag lets the pointers come back on the next Update, provided a menu is
        /// still focused and no other blocker is set.
        /// </summary>
        private void OnStopSearchingTeleportingPoint(StopSearchingTeleportingPointEvent theEvent)
        {
            isTeleporterEnabled = false;
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnStopSearchingTeleportingPoint] isTeleporterEnabled = " + isTeleporterEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// Being close to gizmo handles hides that hand's pointer until HandLeaveGizmoEvent for the
        /// same hand arrives.
        /// </summary>
        private void OnHandCloseGizmo(HandCloseGizmoEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftHandCloseGizmoHanles = true;
            }
            if (theEvent.handId == Hand.RIGHT)
            {
                isRightHandCloseGizmoHanles = true;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnHandCloseGizmo] isLeftHandCloseGizmoHanles = " + isLeftHandCloseGizmoHanles);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnHandCloseGizmo] isRightHandCloseGizmoHanles = " + isRightHandCloseGizmoHanles);
            LogForDebugging();
        }
        private void OnHandLeaveGizmo(HandLeaveGizmoEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftHandCloseGizmoHanles = false;
            }
            if (theEvent.handId == Hand.RIGHT)
            {
                isRightHandCloseGizmoHanles = false;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnHandLeaveGizmo] isLeftHandCloseGizmoHanles = " + isLeftHandCloseGizmoHanles);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnHandLeaveGizmo] isRightHandCloseGizmoHanles = " + isRightHandCloseGizmoHanles);
            LogForDebugging();
        }
        /// <summary>
        /// Starting a drag hides that hand's pointer until EndDragGizmoHandleEvent, regardless of
        /// the proximity flag.
        /// </summary>
        private void OnStartDragGizmoHandle(StartDragGizmoHandleEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftHandDraggingGizmoHandle = true;
            }
            if (theEvent.handId == Hand.RIGHT)
            {
                isRightHandDraggingGizmoHandle = true;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnStartDragGizmoHandle] isLeftHandDraggingGizmoHandle = " + isLeftHandDraggingGizmoHandle);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnStartDragGizmoHandle] isRightHandDraggingGizmoHandle = " + isRightHandDraggingGizmoHandle);
            LogForDebugging();
        }
        private void OnEndDragGizmoHandle(EndDragGizmoHandleEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftHandDraggingGizmoHandle = false;
            }
            if (theEvent.handId == Hand.RIGHT)
            {
                isRightHandDraggingGizmoHandle = false;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnEndDragGizmoHandle] isLeftHandDraggingGizmoHandle = " + isLeftHandDraggingGizmoHandle);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnEndDragGizmoHandle] isRightHandDraggingGizmoHandle = " + isRightHandDraggingGizmoHandle);
            LogForDebugging();
        }
		/// <summary>
		/// Uses the event's targetHand field. Any value other than LEFT or RIGHT falls through the
		/// switch and changes nothing.
		/// </summary>
		private void OnDisableScreenCapture(DisableScreenCaptureEvent theEvent)
        {
			switch (theEvent.targetHand)
			{
				case Hand.LEFT:
					isLeftScreenCapturerEnabled = false;
					break;
				case Hand.RIGHT:
					isRightScreenCapturerEnabled = false;
					break;
			}
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnDisableScreenCapture] isLeftScreenCapturerEnabled = " + isLeftScreenCapturerEnabled + ", isRightScreenCapturerEnabled = " + isRightScreenCapturerEnabled);
            LogForDebugging();
        }

		/// <summary>
		/// Counterpart of OnDisableScreenCapture: enabling capture on a hand hides that hand's
		/// pointer until capture is disabled again.
		/// </summary>
		private void OnEnableScreenCapture(EnableScreenCaptureEvent theEvent)
        {
			switch (theEvent.targetHand)
			{
				case Hand.LEFT:
					isLeftScreenCapturerEnabled = true;
					break;
				case Hand.RIGHT:
					isRightScreenCapturerEnabled = true;
					break;
			}
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnEnableScreenCapture] isLeftScreenCapturerEnabled = " + isLeftScreenCapturerEnabled + ", isRightScreenCapturerEnabled = " + isRightScreenCapturerEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// One event both enables and disables the emoji tool; its enable value is copied into the
        /// named hand's flag.
        /// </summary>
        private void OnEnableSelfEmojiController(EnableSelfEmojiControllerEvent theEvent)
        {
			switch (theEvent.handId)
			{
				case Hand.LEFT:
					isLeftEmojiEnabled = theEvent.enable;
					break;
				case Hand.RIGHT:
					isRightEmojiEnabled = theEvent.enable;
					break;
			}
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnEnableSelfEmojiController] isLeftEmojiEnabled = " + isLeftEmojiEnabled + ", isRightEmojiEnabled = " + isRightEmojiEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// A self laser pen on a hand takes the place of that hand's pointer until the matching
        /// disable event.
        /// </summary>
        private void OnEnableSelfLaserPen(EnableSelfLaserPenEvent theEvent)
        {
			switch (theEvent.handId)
			{
				case Hand.LEFT:
					isLeftLaserPenEnabled = true;
					break;
				case Hand.RIGHT:
					isRightLaserPenEnabled = true;
					break;
			}
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnEnableSelfLaserPen] isLeftLaserPenEnabled = " + isLeftLaserPenEnabled + ", isRightLaserPenEnabled = " + isRightLaserPenEnabled);
            LogForDebugging();
        }

        private void OnDisableSelfLaserPen(DisableSelfLaserPenEvent theEvent)
        {
			switch (theEvent.handId)
			{
				case Hand.LEFT:
					isLeftLaserPenEnabled = false;
					break;
				case Hand.RIGHT:
					isRightLaserPenEnabled = false;
					break;
			}
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnDisableSelfLaserPen] isLeftLaserPenEnabled = " + isLeftLaserPenEnabled + ", isRightLaserPenEnabled = " + isRightLaserPenEnabled);
            LogForDebugging();
        }
        private void OnTriggerSelfLaserPen(TriggerSelfLaserPenEvent theEvent)
        {
			switch (theEvent.handId)
			{
				case Hand.LEFT:
					isLeftLaserPenEnabled = theEvent.open;
					break;
				case Hand.RIGHT:
					isRightLaserPenEnabled = theEvent.open;
					break;
			}
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnTriggerSelfLaserPen] isLeftLaserPenEnabled = " + isLeftLaserPenEnabled + ", isRightLaserPenEnabled = " + isRightLaserPenEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// Any touch state other than TouchStart clears the flag, so the last event received
        /// decides it. Because the event has no hand, both pointers are affected.
        /// </summary>
        private void OnHandshakeSyncEvent(HandshakeSyncEvent inEvent)
        {
            isHandshaking = inEvent.touchState == TouchState.TouchStart;
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnHandshakeSyncEvent] isHandshaking = " + isHandshaking);
        }
        /// <summary>
        /// The show value is copied into the named hand's flag, so one event handles both showing
        /// and hiding the annotation tool.
        /// </summary>
        private void OnPDSShowAnnotationToolEvent(PDSShowAnnotationToolEvent inEvent)
        {
            switch (inEvent.hand)
            {
                case Hand.LEFT:
                    isLeftAnnotationEnabled = inEvent.show;
                    break;
                case Hand.RIGHT:
                    isRightAnnotationEnabled = inEvent.show;
                    break;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSShowAnnotationToolEvent] isLeftAnnotationEnabled = " + isLeftAnnotationEnabled + ", isRightAnnotationEnabled = " + isRightAnnotationEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// Starting a grab-move on a new annotation hides that hand's pointer until the matching
        /// end event.
        /// </summary>
        private void OnPDSNewAnnotationStartGrabMoveEvent(PDSNewAnnotationStartGrabMoveEvent inEvent)
        {
            if (inEvent.handId == Hand.LEFT)
            {
                isLeftHandGrabMoveAnnotation = true;
            }
            if (inEvent.handId == Hand.RIGHT)
            {
                isRightHandGrabMoveAnnotation = true;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationStartGrabMoveEvent] isLeftHandGrabMoveAnnotation = " + isLeftHandGrabMoveAnnotation);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationStartGrabMoveEvent] isRightHandGrabMoveAnnotation = " + isRightHandGrabMoveAnnotation);
            LogForDebugging();
        }
        private void OnPDSNewAnnotationEndGrabMoveEvent(PDSNewAnnotationEndGrabMoveEvent inEvent)
        {
            if (inEvent.handId == Hand.LEFT)
            {
                isLeftHandGrabMoveAnnotation = false;
            }
            if (inEvent.handId == Hand.RIGHT)
            {
                isRightHandGrabMoveAnnotation = false;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationEndGrabMoveEvent] isLeftHandGrabMoveAnnotation = " + isLeftHandGrabMoveAnnotation);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationEndGrabMoveEvent] isRightHandGrabMoveAnnotation = " + isRightHandGrabMoveAnnotation);
            LogForDebugging();
        }
        /// <summary>
        /// Independent of the grab-move flag; a hand can hold both, and its pointer stays hidden
        /// until both have ended.
        /// </summary>
        private void OnPDSNewAnnotationStartGrabScaleEvent(PDSNewAnnotationStartGrabScaleEvent inEvent)
        {
            if (inEvent.handId == Hand.LEFT)
            {
                isLeftHandGrabScaleAnnotation = true;
            }
            if (inEvent.handId == Hand.RIGHT)
            {
                isRightHandGrabScaleAnnotation = true;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationStartGrabScaleEvent] isLeftHandGrabScaleAnnotation = " + isLeftHandGrabScaleAnnotation);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationStartGrabScaleEvent] isRightHandGrabScaleAnnotation = " + isRightHandGrabScaleAnnotation);
            LogForDebugging();
        }
        private void OnPDSNewAnnotationEndGrabScaleEvent(PDSNewAnnotationEndGrabScaleEvent inEvent)
        {
            if (inEvent.handId == Hand.LEFT)
            {
                isLeftHandGrabScaleAnnotation = false;
            }
            if (inEvent.handId == Hand.RIGHT)
            {
                isRightHandGrabScaleAnnotation = false;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationEndGrabScaleEvent] isLeftHandGrabScaleAnnotation = " + isLeftHandGrabScaleAnnotation);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSNewAnnotationEndGrabScaleEvent] isRightHandGrabScaleAnnotation = " + isRightHandGrabScaleAnnotation);
            LogForDebugging();
        }
        /// <summary>
        /// The hand is logged before the flag is set. RIGHT is checked first, and any other value
        /// is only logged.
        /// </summary>
        private void OnPDSStartDragUiEvent(PDSStartDragUiEvent inEvent)
        {
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSStartDragUiEvent] hand = " + inEvent.dragHand);
            if (Hand.RIGHT == inEvent.dragHand)
            {
                isRightHandDraggingPdsUi = true;
            }
            else if (Hand.LEFT == inEvent.dragHand)
            {
                isLeftHandDraggingPdsUi = true;
            }
        }
        private void OnPDSEndDragUiEvent(PDSEndDragUiEvent inEvent)
        {
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnPDSEndDragUiEvent] hand = " + inEvent.dragHand);
            if (Hand.RIGHT == inEvent.dragHand)
            {
                isRightHandDraggingPdsUi = false;
            }
            else if (Hand.LEFT == inEvent.dragHand)
            {
                isLeftHandDraggingPdsUi = false;
            }
        }
        /// <summary>
        /// Enabling the model placing menu for a hand hides that hand's laser pointer until the
        /// disabled event for the same hand arrives.
        /// </summary>
        private void OnModelPlacingMenuEnabledEvent(ModelPlacingMenuEnabledEvent inEvent)
        {
            if (inEvent.handId == Hand.LEFT)
            {
                isLeftHandModelPlacingPointerEnabled = true;
            }
            if (inEvent.handId == Hand.RIGHT)
            {
                isRightHandModelPlacingPointerEnabled = true;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnBeginPlaceModelEvent] isLeftHandModelPlacingPointerEnabled = " + isLeftHandModelPlacingPointerEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnBeginPlaceModelEvent] isRightHandModelPlacingPointerEnabled = " + isRightHandModelPlacingPointerEnabled);
            LogForDebugging();
        }
        private void OnModelPlacingMenuDisabledEvent(ModelPlacingMenuDisabledEvent inEvent)
        {
            if (inEvent.handId == Hand.LEFT)
            {
                isLeftHandModelPlacingPointerEnabled = false;
            }
            if (inEvent.handId == Hand.RIGHT)
            {
                isRightHandModelPlacingPointerEnabled = false;
            }
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnEndPlaceModelEvent] isLeftHandModelPlacingPointerEnabled = " + isLeftHandModelPlacingPointerEnabled);
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnEndPlaceModelEvent] isRightHandModelPlacingPointerEnabled = " + isRightHandModelPlacingPointerEnabled);
            LogForDebugging();
        }
        /// <summary>
        /// Stores the focus state exactly as received. Through CheckLaserPointer it opens or closes
        /// both pointers together.
        /// </summary>
        private void OnControllerManagerInputFocusChanged(ControllerManagerInputFocusChangedEvent theEvent)
        {
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnControllerManagerInputFocusChanged] In focus: " + theEvent.inFocus);
            inInputFocus = theEvent.inFocus;
        }

        /// <summary>
        /// Only the right flag is written here; the left hand has its own event type and handler.
        /// </summary>
        private void OnAltatroRightHandPointToPortalPreviewEvent(AltatroRightHandPointToPortalPreviewEvent inEvent)
        {
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnAltatroRightHandPointToPortalPreviewEvent] inEvent.isPoint : " + inEvent.isPoint);
            isRightHandPointToPortalPreview = inEvent.isPoint;
        }

        private void OnAltatroLeftHandPointToPortalPreviewEvent(AltatroLeftHandPointToPortalPreviewEvent inEvent)
        {
            Debug.Log("[VRMeetingControllerLaserPointerManager::OnAltatroLeftHandPointToPortalPreviewEvent] inEvent.isPoint : " + inEvent.isPoint);
            isLeftHandPointToPortalPreview = inEvent.isPoint;
        }
		
		/// <summary>
		/// Copies isHide straight into the shared flag, so a single event hides or restores both
		/// pointers.
		/// </summary>
		private void OnHideLaserPointerIn360ModeEvent(HideLaserPointerIn360ModeEvent inEvent)
		{
			Debug.Log("[VRMeetingControllerLaserPointerManager::OnHideLaserPointerIn360ModeEvent] inEvent.isShow : " + inEvent.isHide);
			isHideIn360Video = inEvent.isHide;
		}

        /// <summary>
        /// Asks the model manager whether the given side may only show a pointer when it is the
        /// dominant hand; true selects the right side. It relies on
        /// VRMeetingControllerModelManager.instance being present.
        /// </summary>
        private bool OnlyEnableWhenDominant(bool isRight)
        {
            return VRMeetingControllerModelManager.instance.IsOnlyEnableWhenDominant(isRight);
        }

        /// <summary>
        /// Applies the two decisions to the controller pointers, the hand-tracking pointers and the
        /// shared ray layer masks. Controller pointers are used only while hand tracking is not
        /// detected, and hand pointers only while hand touch input is off. If VRSystem.instance is
        /// null, the method does nothing at all.
        /// </summary>
        private void ShowLaserPointer(bool openLeftLaserPointer = true, bool openRightLaserPointer = true)
        {
            if (VRSystem.instance == null)
            {
                return;
            }
            // The layer masks are static settings on ILaserPointer shared by every pointer. They
            // are updated only when at least one pointer is open, and keep their last values when
            // both are closed.
            if (openLeftLaserPointer || openRightLaserPointer)
            {
                // With an overlay menu focused, the ray hits only OverlayUI. Otherwise it hits UI,
                // and Avatar too unless a private talk is running. For example, an
                // overlayMenuCount of 1 gives UI off, Avatar off and OverlayUI on.
                ILaserPointer.SetLayerMask("UI", !IsOverlayMenuFocused);
                // Counted as not private talking when the private talk manager is absent.
                bool isPrivateTalking = VRMeetingPrivateTalkManager.instance != null && VRMeetingPrivateTalkManager.instance.IsPrivateTalking();
                ILaserPointer.SetLayerMask("Avatar", (!IsOverlayMenuFocused) && !isPrivateTalking);
                ILaserPointer.SetLayerMask("OverlayUI", IsOverlayMenuFocused);
                // To resolve BTS-2584 [MR][VR] Laser pointers will still be displayed in the second view of the HMD
                ILaserPointer.SetMeshRendererLayerMask("MirrorCameraIgnore");
            }
            // If the left controller manager is missing, this block is skipped and its pointer is
            // left untouched.
            if (VRSystem.instance.LeftControllerManager != null)
            {
                // Detected hand tracking disables the controller pointer even when the decision is
                // to open it.
                if (openLeftLaserPointer && !CommonComponent.HandTracking.HandTrackingSystem.instance.IsDetectedHandTracking) {
                    // False selects the left side. A left hand that is not dominant is disabled,
                    // and the log line repeats on every frame that this holds.
                    if (OnlyEnableWhenDominant(false) && !VRSystem.instance.LeftControllerManager.isDominantHand) {
                        VRSystem.instance.LeftControllerManager.DisableLaserPointer();
                        Debug.Log("[VRMeetingControllerLaserPointerManager::ShowLaserPointer disable for non dominmnt hand left]");
                    } else {
                        // The offset depends on the controller's render model type. Horus, Oculus
                        // and Index share the joystick offset, while Vive and any type not listed
                        // use the Vive offset. Every case uses CustomizedStyle1.
                        switch (VRSystem.instance.LeftControllerManager.GetRenderModelType())
                        {
                            case VRControllerRenderModelType.Horus:
                            case VRControllerRenderModelType.Oculus:
                            case VRControllerRenderModelType.Index:
                                VRSystem.instance.LeftControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.JoystickLeftControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.Focus:
                                VRSystem.instance.LeftControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.FocusPlusLeftControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.OculusQuest:
                                VRSystem.instance.LeftControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.QuestLeftControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.FocusFinch:
                                VRSystem.instance.LeftControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.FocusFinchLeftControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.Phone:
                                VRSystem.instance.LeftControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.PacLeftControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.Vive:
                            default:
                                VRSystem.instance.LeftControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.ViveLeftControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                        }
                    }
                }
                else
                {
                    // Reached when the decision is closed or hand tracking is detected.
                    VRSystem.instance.LeftControllerManager.DisableLaserPointer();
                }
            }
            // Same steps as the left side, using the right-hand offsets and
            // OnlyEnableWhenDominant(true).
            if (VRSystem.instance.RightControllerManager != null)
            {
                if (openRightLaserPointer && !CommonComponent.HandTracking.HandTrackingSystem.instance.IsDetectedHandTracking) {
                    if (OnlyEnableWhenDominant(true) && !VRSystem.instance.RightControllerManager.isDominantHand) {
                        VRSystem.instance.RightControllerManager.DisableLaserPointer();
                        Debug.Log("[VRMeetingControllerLaserPointerManager::ShowLaserPointer disable for non dominmnt hand right]");
                    } else {
                        switch (VRSystem.instance.RightControllerManager.GetRenderModelType())
                        {
                            case VRControllerRenderModelType.Horus:
                            case VRControllerRenderModelType.Oculus:
                            case VRControllerRenderModelType.Index:
                                VRSystem.instance.RightControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.JoystickRightControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.Focus:
                                VRSystem.instance.RightControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.FocusPlusRightControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.OculusQuest:
                                VRSystem.instance.RightControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.QuestRightControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.FocusFinch:
                                VRSystem.instance.RightControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.FocusFinchRightControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.Phone:
                                VRSystem.instance.RightControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.PacRightControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                            case VRControllerRenderModelType.Vive:
                            default:
                                VRSystem.instance.RightControllerManager.EnableLaserPointer(VRMeetingControllerModelManager.ViveRightControllerLaserPointerOffset, LaserPointerStyle.CustomizedStyle1);
                                break;
                        }                        
                    }
                }
                else
                {
                    VRSystem.instance.RightControllerManager.DisableLaserPointer();
                }
            }
            // The hand-tracking pointers are driven every frame, whether or not hand tracking is
            // detected. They follow the same per-hand decision, except that enabled hand touch
            // input keeps them off.
            if (openLeftLaserPointer && CommonComponent.HandTracking.HandTrackingSystem.instance.Input.IsEnableHandTouch == false)
            {
                CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.EnableLaserPointer(CommonComponent.HandTracking.HandLaserPointerStyle.CustomizedStyle1);
            }
            else
            {
                CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.DisableLaserPointer();
            }
            if (openRightLaserPointer && CommonComponent.HandTracking.HandTrackingSystem.instance.Input.IsEnableHandTouch == false)
            {
                CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.EnableLaserPointer(CommonComponent.HandTracking.HandLaserPointerStyle.CustomizedStyle1);
            }
            else
            {
                CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.DisableLaserPointer();
            }
        }

        /// <summary>
        /// Exposes the overlay count to other components. It can be negative if leave events
        /// outnumber focus events.
        /// </summary>
        public int GetCurrentOverlayMenuCount()
        {
            return overlayMenuCount;
        }

        /// <summary>
        /// Clears every tool and interaction flag at once, so pointers can come back on the next
        /// Update if a menu is focused. Menu counts, input focus, viewer mode, the 360 hide flag
        /// and the portal preview flags are left as they are and still count. No event is raised,
        /// so the tools are not informed; a later end event for a tool simply sets its flag to
        /// false again.
        /// </summary>
        public void CloseAllTools()
        {
            Debug.Log("[VRMeetingControllerLaserPointerManager::CloseAllTools]");
            isHandshaking = false;
            isTeleporterEnabled = false;
            isLeftScreenCapturerEnabled = false;
            isRightScreenCapturerEnabled = false;
            isLeftLaserPenEnabled = false;
            isRightLaserPenEnabled = false;
            isLeftDrawingPenEnabled = false;
            isRightDrawingPenEnabled = false;
            isLeftEmojiEnabled = false;
            isRightEmojiEnabled = false;
            isLeftHandCloseGizmoHanles = false;
            isRightHandCloseGizmoHanles = false;
            isLeftHandDraggingGizmoHandle = false;
            isRightHandDraggingGizmoHandle = false;
            isLeftAnnotationEnabled = false;
            isRightAnnotationEnabled = false;
            isLeftHandGrabMoveAnnotation = false;
            isRightHandGrabMoveAnnotation = false;
            isLeftHandGrabScaleAnnotation = false;
            isRightHandGrabScaleAnnotation = false;
            isLeftHandModelPlacingPointerEnabled = false;
            isRightHandModelPlacingPointerEnabled = false;
            isLeftHandDraggingPdsUi = false;
            isRightHandDraggingPdsUi = false;
        }
    }
}
