/*
 * Keeps the desktop 2D menu window in step with the application's state machine: at startup it
 * sizes and centres the player window, watches screen orientation, and builds the 2D menu prefab.
 * On each GoingToEnterAppStateEvent it destroys the current state canvas, loads the one that fits
 * the state and platform from Resources, and sets the message text and the corner and sync logos.
 * The login social message events and a per-frame hot-key coroutine open and close the menu.
 * Static fields expose the open flag, platform and orientation to other code, and the rest is
 * instance state that only its own handlers share.
 */
using CommonComponent;
using System.Collections;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Menu;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.SavedData;

namespace VRMeeting
{
    /// <summary>
    /// Controller to manage VRMeeting 2D Menu.
    /// </summary>
    public class VRMeeting2DMenuManager : MonoBehaviour
    {
        #region Public Properties
        /// <summary>
        /// Gets the VRMeeting2DMenuManager instance.
        /// </summary>
        public static VRMeeting2DMenuManager instance
        {
            get
            {
                // Unity's overloaded bool test also treats a destroyed component as missing, so a
                // cached instance whose object was destroyed is searched for again rather than
                // returned.
                if (!vRMeeting2DMenuManager)
                {
                    // Only an active object is found here; the result is cached in the static
                    // field until that object is destroyed.
                    vRMeeting2DMenuManager = FindObjectOfType(typeof(VRMeeting2DMenuManager)) as VRMeeting2DMenuManager;

                    if (!vRMeeting2DMenuManager)
                    {
                        Debug.LogWarning($"[{TAG}] There need to be one active {TAG} script on a GameObject in your scene.");
                    }
                }

                return vRMeeting2DMenuManager;
            }
        }

        /// <summary>
        /// Gets the menu whether is open.
        /// </summary>
        public static bool IsOpen => isOpen;
        /// <summary>
        /// Gets the current UI platform.
        /// </summary>
        public static ViewerModeUiPlatform UiPlatform
        {
            get
            {
                // Computed lazily on first read and cached for the rest of the session;
                // UpdateCurrentUiPlatform returns PC, so that is the value every caller sees and
                // the PC prefab paths are the ones that load.
                if (uiPlatform == ViewerModeUiPlatform.NotDefine)
                {
                    uiPlatform = UpdateCurrentUiPlatform();
                }

                return uiPlatform;
            }
        }
        /// <summary>
        /// Gets the current UI orientation.
        /// </summary>
        public static ViewerModeUiOrientation UiOrientation => uiOrientation;
        #endregion

        #region Private Properties
        private const string TAG = "VRMeeting2DMenuManager";
        private static VRMeeting2DMenuManager vRMeeting2DMenuManager = null;
        /// <summary>
        /// Static, so it is shared with every reader of IsOpen; only Open2DMenu and Close2DMenu
        /// change it.
        /// </summary>
        private static bool isOpen = false;
        private static ViewerModeUiPlatform uiPlatform = ViewerModeUiPlatform.NotDefine;
        /// <summary>
        /// Stays Unknown until the CheckScreenResolutionChange coroutine started in Awake takes its
        /// first reading.
        /// </summary>
        private static ViewerModeUiOrientation uiOrientation = ViewerModeUiOrientation.Unknown;
        private DesktopViewer2DMenuController desktopViewer2DMenuController = null;
        /// <summary>
        /// Handle kept so that a second call to CreateDesktopViewer2DMenu, or OnDisable, can stop
        /// the running hot-key poll before replacing or dropping it.
        /// </summary>
        private IEnumerator checkDesktopViewerInputToggleCoroutine = null;
        /// <summary>
        /// The single state canvas currently shown under the menu; every path that loads a new
        /// canvas destroys this one first and clears the field.
        /// </summary>
        private GameObject nowUICanvas;
        private IEnumerator handleStateToChangeEventsCoroutine = null;

        /// <summary>
        /// Spawn point for the menu prefab, far below the origin; state canvases get the menu's own
        /// UICamera as their world camera.
        /// </summary>
        private Vector3 menu2DPosition = new Vector3(0f, -10000f, 0f);

        /// <summary>
        /// Width and height units of the 16:10 default window; their quotient becomes
        /// defaultWindowRatio in Awake.
        /// </summary>
        private float defaultWidthRatio = 16F;
        private float defaultHeightRatio = 10F;
        private float smallRatio = 0.8F;
        /// <summary>
        /// Passed to WindowSizeUtil.Set in Awake as a 640 by 400 pair, which keeps the same 16:10
        /// proportion as the default window.
        /// </summary>
        private int minWidnowWidth = 640;
        private int minWidnowHeight = 400;
        private float defaultWindowRatio;

        /// <summary>
        /// One cached instance is yielded on every pass of the orientation poll, so the loop waits
        /// 0.2 seconds each time without allocating a new wait object.
        /// </summary>
        private WaitForSeconds checkUiWaitSeconds = new WaitForSeconds(0.2F);

        /// <summary>
        /// Captured in VR mode when entering QuitToViewerState and read in OnLoginSocialComplete to
        /// decide whether the menu ends up open or closed; true until first captured.
        /// </summary>
        private bool Keep2DMenuState = true;
        /// <summary>
        /// Gates the hot-key poll; OnEnable and OnLoginSocialMsgMenuOpen clear it and only
        /// OnLoginSocialComplete sets it, so no hot key works until a social login completes.
        /// </summary>
        private bool EnableHotKeyToggle = true;
        /// <summary>
        /// True while the login social message menu is open; the non-VR sync logo stays hidden
        /// while it is set.
        /// </summary>
        private bool isLoginSocialMsgMenuOpened = false;
        /// <summary>
        /// Set once, never cleared; SetNonVRUIFlowForLoginUIOpened keeps the current canvas only
        /// after this has become true.
        /// </summary>
        private bool isSocialMsgMenuOpenedOnce = false;
        private bool isLoginSocialComplete = false;
        /// <summary>
        /// Set from a command-line argument in OnEnable; without it the non-VR hot-key combination
        /// does nothing.
        /// </summary>
        private bool isEnableViewerDebug = false;
        /// <summary>
        /// Sticky across states: IsShowRoomLoginUIOnVR sets and clears it only for certain states
        /// and returns the kept value for the rest.
        /// </summary>
        private bool isShowRoomLoginUIOnVR = false;
        #endregion

        #region Public Method
        /// <summary>
        /// Initialize DesktopViewer2DMenu
        /// </summary>
        public void CreateDesktopViewer2DMenu()
        {
            // The menu is parented to this manager, so it shares this object's lifetime; later
            // canvases are parented to the menu.
            var desktopViewer2DMenu = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.MenuPrefabsCategory.desktopViewer2DMenu, this.menu2DPosition, Quaternion.identity, this.transform);
            this.desktopViewer2DMenuController = desktopViewer2DMenu.GetComponent<DesktopViewer2DMenuController>();

            // Stops any earlier poll before starting a new one, so only one hot-key loop runs per
            // manager.
            if (checkDesktopViewerInputToggleCoroutine != null)
            {
                StopCoroutine(checkDesktopViewerInputToggleCoroutine);
            }
            this.checkDesktopViewerInputToggleCoroutine = CheckDesktopViewerInputToggle();
            StartCoroutine(this.checkDesktopViewerInputToggleCoroutine);

            var personalSavedDataHandler = VRMeetingDataManager.instance.PersonalSavedData;
            // The handler only acts in non-VR mode while the state machine is in
            // LoadPersonalResourceState.
            personalSavedDataHandler.LoadDataCallback += OnLoadPersonalData;
        }

        /// <summary>
        /// Toggle Sync icon status. 
        /// </summary>
        /// <param name="bShow">If true, Sync icon will be on else Sync icon will be off</param>
        public void ShowSyncLogo(bool bShow)
        {
            // Relies on CreateDesktopViewer2DMenu having run, which OnEnable does before any event
            // handler is registered.
            desktopViewer2DMenuController.ShowSyncLogo(bShow);
        }
        /// <summary>
        /// Control MsgText by null or string
        /// </summary>
        public void SetMsgTextEmpty(bool isEmpty)
        {
            desktopViewer2DMenuController.SetMsgTextEmpty(isEmpty);
        }
        #endregion

        #region Private Methods
        private static ViewerModeUiPlatform UpdateCurrentUiPlatform()
        {
            // Fixed result; the UiPlatform getter caches it after the first read.
            return ViewerModeUiPlatform.PC;
        }

        private void Awake()
        {
            // Must come before SetWindowSizeAndPosByDefault, which divides and multiplies by this
            // ratio; for 16 and 10 it is 1.6.
            defaultWindowRatio = defaultWidthRatio / defaultHeightRatio;
            // Receives the 640 by 400 pair from the minimum size fields.
            WindowSizeUtil.Set(minWidnowWidth, minWidnowHeight);
            SetWindowSizeAndPosByDefault();
            // Started from Awake, not OnEnable, so it begins once per instance and OnDisable does
            // not stop it.
            StartCoroutine(CheckScreenResolutionChange());
        }

        private void OnEnable()
        {
            // The debug flag only enables the Ctrl+Shift+M toggle used in non-VR mode.
            if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.ViewerDebug))
            {
                Debug.Log("[VRMeeting2DMenuManager::OnEnable] Detect debug flag, enable viewer debug mode.");
                isEnableViewerDebug = true;
            }

            // The menu controller must exist before the event handlers below are registered,
            // because each of them calls into it.
            CreateDesktopViewer2DMenu();
            // The hot key stays off from here until a LoginSocialCompleteEvent arrives.
            EnableHotKeyToggle = false;
            EventBus.StartListeningEvent<GoingToEnterAppStateEvent>(OnGoingToEnterAppStateEvent);
            EventBus.StartListeningEvent<LoginSocialMsgMenuOpenEvent>(OnLoginSocialMsgMenuOpen);
            EventBus.StartListeningEvent<LoginSocialCompleteEvent>(OnLoginSocialComplete);
            EventBus.StartListeningEvent<ViewerModeCanvasDisplayEvent>(OnViewerModeCanvasDisplayEvent);
        }
        
        private void OnDisable()
        {
            EventBus.StopListeningEvent<GoingToEnterAppStateEvent>(OnGoingToEnterAppStateEvent);
            EventBus.StopListeningEvent<LoginSocialMsgMenuOpenEvent>(OnLoginSocialMsgMenuOpen);
            EventBus.StopListeningEvent<LoginSocialCompleteEvent>(OnLoginSocialComplete);
            EventBus.StopListeningEvent<ViewerModeCanvasDisplayEvent>(OnViewerModeCanvasDisplayEvent);
            if (checkDesktopViewerInputToggleCoroutine != null)
            {
                StopCoroutine(checkDesktopViewerInputToggleCoroutine);
                checkDesktopViewerInputToggleCoroutine = null;
            }
            // Destroys the state canvas so none is left under the menu while this component is
            // disabled.
            if (nowUICanvas != null)
            {
                Destroy(nowUICanvas);
                nowUICanvas = null;
            }   
            // The window goes back to the centred default size before WindowSizeUtil.Reset runs.
            SetWindowSizeAndPosByDefault();
            Debug.Log("WindowSizeUtil.Reset() before");
            WindowSizeUtil.Reset();
            Debug.Log("WindowSizeUtil.Reset() end");
        }

        private void OnViewerModeCanvasDisplayEvent(ViewerModeCanvasDisplayEvent inEvent)
        {
            // With no canvas loaded the event is ignored, and it also has no effect when the
            // loaded canvas's uiId differs from the event's.
            if (nowUICanvas != null)
            {
                ViewerModeCanvasController gameObject = nowUICanvas.GetComponent<ViewerModeCanvasController>();
                if (gameObject != null && gameObject.uiId == inEvent.uiId)
                {
                    gameObject.SetUiRootActive(inEvent.isShow);
                    // The sync logo is shown exactly when the canvas root is hidden, so the two
                    // never show at once.
                    desktopViewer2DMenuController.ShowSyncLogo(!inEvent.isShow);
                }
            }
        }

        private void SetWindowSizeAndPosByDefault()
        {
            // Uses the monitor's resolution, not the current window size, so the result does not
            // depend on how the window was last resized.
            float width = Screen.currentResolution.width;
            float height = Screen.currentResolution.height;

            float widthRatio = Screen.currentResolution.width / defaultWidthRatio;
            float heightRatio = Screen.currentResolution.height / defaultHeightRatio;
            // Picks the tighter axis: on 1920x1080, widthRatio 120 beats heightRatio 108, so
            // height is 1080*0.8=864 and width 864*1.6=1382.4. Equal ratios, as on 1920x1200, take
            // the else branch.
            if (widthRatio > heightRatio)
            {
                height *= smallRatio;
                width = height * defaultWindowRatio;
            }
            else
            {
                // For 1920x1200 this gives width 1536 and height 1536/1.6=960.
                width *= smallRatio;
                height = width / defaultWindowRatio;
            }

            Debug.Log("[VRMeeting2DMenuManager::SetWindowSizeAndPosByDefault] set windows size:" + width.ToString() + "x" + height.ToString());
            // The sizes are truncated to int before centring: 1920x1080 gives x (1920-1382)/2=269
            // and y (1080-864)/2=108.
            var width_pos = (Screen.currentResolution.width - (int)width) / 2;
            var height_pos = (Screen.currentResolution.height - (int)height) / 2;
            WindowSizeUtil.SetPosition(width_pos, height_pos, (int)width, (int)height);
        }

        private void OnGoingToEnterAppStateEvent(GoingToEnterAppStateEvent eventArg)
        {
            //Record the 2D Menu status when QuitToViewerState 
            if (!VRSystem.instance.IsNonVRMode && eventArg.stateToEnter == (int)VRMeetingStateEnum.QuitToViewerState)
            {
                // Only in VR mode, and only when entering QuitToViewerState, does the menu's
                // current visibility get saved for OnLoginSocialComplete.
                this.Keep2DMenuState = this.desktopViewer2DMenuController.gameObject.activeSelf;
            }
            //Destory and Gen different canvas
            VRMeetingStateEnum nowState = (VRMeetingStateEnum)eventArg.stateToEnter;
            // The two tests are exclusive by mode, since the first returns false in non-VR mode
            // and the second returns false in VR mode; either way true keeps the current canvas
            // instead of rebuilding it. The first test can itself replace the canvas as a side
            // effect.
            if (IsShowRoomLoginUIOnVR(nowState) || SetNonVRUIFlowForLoginUIOpened(nowState))
            {
                instance.SetMsgTextEmpty(true);
                HandleCornerLogoVisible(true, true);
                this.desktopViewer2DMenuController.ShowSyncLogo(false);
            }
            else
            {
                // Otherwise the old canvas is always destroyed, even when the new state has no
                // prefab, which leaves no canvas at all.
                if (nowUICanvas != null)
                {
                    Destroy(nowUICanvas);
                    nowUICanvas = null;
                }
                // Order: message text first, then canvas, then logos; the logo pass overrides
                // sync-logo settings made elsewhere.
                CheckMsgTextByStatus(nowState);
                LoadCanvasByStatus(nowState);
                CheckLogoShowHideByStatus(nowState);
            }
        }

        private bool SetNonVRUIFlowForLoginUIOpened(VRMeetingStateEnum stateEnum)
        {
            // A return of true tells OnGoingToEnterAppStateEvent to keep the current canvas and
            // only reset the message text and logos.
            if (!VRSystem.instance.IsNonVRMode)
            {
                return false;
            }
            //Just fit first time login ui open flow
            if (!isSocialMsgMenuOpenedOnce)
            {
                // No canvas is kept until the social message menu has opened at least once.
                return false;
            }
            // LoadPersonalResourceState always keeps the current canvas once that has happened.
            if (stateEnum == VRMeetingStateEnum.LoadPersonalResourceState)
            {
                return true;
            }
            bool isKeepOldState = false;
            // These states keep the current canvas only while the LoadPersonalResourceState UI is
            // not shown; while it is shown they rebuild normally.
            if (stateEnum == VRMeetingStateEnum.LoadLogoSceneState ||
                stateEnum == VRMeetingStateEnum.LogoState ||
                stateEnum == VRMeetingStateEnum.LoadLobbySceneState ||
                stateEnum == VRMeetingStateEnum.CheckFacialTrackingState ||
                stateEnum == VRMeetingStateEnum.WaitVrState)
            {
                if (!LoadPersonalResourceStateCanvasController.IsUIShow)
                {
                    isKeepOldState = true;
                }
            }
            return isKeepOldState;
        }

        private void OnLoadPersonalData(bool value)
        {
            Debug.Log("[VRMeeting2DMenuManager::OnLoadPersonalData] value" + value.ToString());
            // The guards run in order: non-VR mode, current state is LoadPersonalResourceState,
            // legal information not yet agreed, and no such canvas loaded yet; any failed guard
            // returns without change.
            if (!VRSystem.instance.IsNonVRMode)
            {
                return;
            }
            // Reads the state machine's current state rather than a pending one, so a load that
            // finishes after the state has moved on is ignored.
            if (VRMeetingStateManager.instance.GetCurStateId() != (int)VRMeetingStateEnum.LoadPersonalResourceState)
            {
                Debug.Log("[VRMeeting2DMenuManager::OnLoadPersonalData] CurStateId is not LoadPersonalResourceState");
                return;
            }
            var isAgree = VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation;
            if (isAgree)
            {
                Debug.Log("[VRMeeting2DMenuManager::OnLoadPersonalData] AgreeLegalInformation true");
                return;
            }
            // A null-safe lookup: with no canvas loaded the result is null and the duplicate check
            // below passes.
            var UiPersonalResourceState = nowUICanvas != null ? nowUICanvas.GetComponent<LoadPersonalResourceStateCanvasController>() : null;
            if (UiPersonalResourceState)
            {
                Debug.Log("[VRMeeting2DMenuManager::OnLoadPersonalData] already exist the LoadPersonalResourceState");
                return;
            }
            //Destory and Gen different canvas
            if (nowUICanvas != null)
            {
                Destroy(nowUICanvas);
                nowUICanvas = null;
            }
            // Rebuilds the LoadPersonalResourceState canvas in the same order used by
            // OnGoingToEnterAppStateEvent.
            CheckMsgTextByStatus(VRMeetingStateEnum.LoadPersonalResourceState);
            LoadCanvasByStatus(VRMeetingStateEnum.LoadPersonalResourceState);
            CheckLogoShowHideByStatus(VRMeetingStateEnum.LoadPersonalResourceState);

            // Deferred to a coroutine so the event fires a frame after the canvas was created.
            StartCoroutine(ForceShowLoadPersonalResourceUI());

        }
        //Execute In LoadPersonalStateCanvasController after onenable
        IEnumerator ForceShowLoadPersonalResourceUI()
        {
            // Waits exactly one frame, then checks the state again because it may have changed
            // during that frame.
            yield return null;
            if (VRMeetingStateManager.instance.GetCurStateId() == (int)VRMeetingStateEnum.LoadPersonalResourceState)
            {
                EventBus.TriggerEvent(new ShowLegalMenuEvent());
            }
        }
        private bool IsShowRoomLoginUIOnVR(VRMeetingStateEnum nowState)
        {
            // Always false in non-VR mode, so this path never acts there.
            if (VRSystem.instance.IsNonVRMode)
            {
                return false;
            }
            // A loaded room file that reports success clears nothing and returns false, so the
            // flag keeps its old value for later calls.
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.success)
            {
                Debug.Log("[VRMeeting2DMenuManager::IsShowRoomLoginUIOnVR] CurrentFileRoomData success set false");
                return false;
            }

            // Entering LoadLobbySceneState swaps in the WaitLoginState canvas under the menu and
            // sets the flag, so the caller keeps it.
            if (nowState == VRMeetingStateEnum.LoadLobbySceneState)
            {
                if (nowUICanvas != null)
                {
                    Destroy(nowUICanvas);
                    nowUICanvas = null;
                }
                // Uses the WaitLoginState prefab, not one for the lobby state, which has none in
                // GetCanvaspPrefabByStatus.
                var gameObject = GetCanvaspPrefabByStatus(VRMeetingStateEnum.WaitLoginState);
                if (gameObject != null)
                {
                    nowUICanvas = Instantiate(gameObject, desktopViewer2DMenuController.transform);
                    if (nowUICanvas.GetComponent<Canvas>() != null)
                    {
                        nowUICanvas.GetComponent<Canvas>().worldCamera = desktopViewer2DMenuController.UICamera;
                    }
                }
                Debug.Log("[VRMeeting2DMenuManager::IsShowRoomLoginUIOnVR] LoadPersonalResourceState isShowRoomLoginUIOnVR set true");
                // Stays true for later states below WaitLoginState, and also for
                // CheckCalibrationDataState and AvatarConfirmState, until a later state at or past
                // WaitLoginState clears it.
                isShowRoomLoginUIOnVR = true;
            }
            else if ((nowState >= VRMeetingStateEnum.WaitLoginState && nowState != VRMeetingStateEnum.CheckCalibrationDataState && nowState != VRMeetingStateEnum.AvatarConfirmState))
            {
                // Relies on the enum's numeric order: every state at or past WaitLoginState,
                // except the two named, clears the flag.
                Debug.Log("[VRMeeting2DMenuManager::IsShowRoomLoginUIOnVR] >= WaitLoginState isShowRoomLoginUIOnVR set false " + nowState.ToString());
                isShowRoomLoginUIOnVR = false;
            }
            else
            {
                Debug.Log("[VRMeeting2DMenuManager::IsShowRoomLoginUIOnVR] keep isShowRoomLoginUIOnVR state -- " + isShowRoomLoginUIOnVR.ToString());
            }
            // Returns the stored flag, so states not matched above repeat the last decision.
            return isShowRoomLoginUIOnVR;
        }

        private void HandleCornerLogoVisible(bool bShowViveLogo, bool bShowViveSyncLogo)
        {
            // In non-VR mobile mode both corner logos are hidden whatever the caller asks for.
            if (NoneVRPlayerUtils.IsNonVrMobileMode())
            {
                this.desktopViewer2DMenuController.ShowVIVELogo(false);
                this.desktopViewer2DMenuController.ShowVIVESyncLogo(false);
                return;
            }
            this.desktopViewer2DMenuController.ShowVIVELogo(bShowViveLogo);
            this.desktopViewer2DMenuController.ShowVIVESyncLogo(bShowViveSyncLogo);
        }

        /// <summary>
        /// Shows both corner logos and the sync logo; CheckLogoShowHideByStatus differs from this
        /// for NewLobbyAvatarSelectionState in non-VR mode.
        /// </summary>
        public void ShowLogosByDefault()
        {
            HandleCornerLogoVisible(true, true);
            this.desktopViewer2DMenuController.ShowSyncLogo(true);
        }
        private void LoadCanvasByStatus(VRMeetingStateEnum nowState)
        {
            // In VR mode only the five listed states get a canvas; in non-VR mode any state with a
            // prefab does.
            if (!VRSystem.instance.IsNonVRMode &&
                nowState != VRMeetingStateEnum.CheckAndWaitViveportState &&
                nowState != VRMeetingStateEnum.WaitLoginState &&
                nowState != VRMeetingStateEnum.SelectAccountState &&
                nowState != VRMeetingStateEnum.BootUpScreenState &&
                nowState != VRMeetingStateEnum.NewLobbyLandingState)
            {
                return;
            }

            Debug.Log("[VRMeeting2DMenuManager][LoadCanvasByStatus] nowState: " + nowState.ToString());
            // A null prefab, from an unmapped state or a failed Resources.Load, leaves nowUICanvas
            // as the caller cleared it.
            var gameObject = GetCanvaspPrefabByStatus(nowState);
            if (gameObject != null)
            {
                // Callers destroy and clear the previous canvas before this runs, so this field
                // holds the only canvas.
                nowUICanvas = Instantiate(gameObject, desktopViewer2DMenuController.transform);
                if (nowUICanvas.GetComponent<Canvas>() != null)
                {
                    // A world camera is set only when the prefab root has a Canvas, pointing it at
                    // the menu's UICamera.
                    nowUICanvas.GetComponent<Canvas>().worldCamera = desktopViewer2DMenuController.UICamera;
                }
            }
        }

        /// <summary>
        /// Loads through Resources on every call, with nothing cached here; a missing asset returns
        /// null through the as cast.
        /// </summary>
        private GameObject GetCanvaspPrefabByStatus(VRMeetingStateEnum nowState)
        {
            if (nowState == VRMeetingStateEnum.SelectVRNonVRModeState)
            {
                return Resources.Load("UIPrefab/SelectVRNonVRModeStateCanvas") as GameObject;
            }
            else if (nowState == VRMeetingStateEnum.LogoState)
            {
                return Resources.Load("UIPrefab/LogoStateCanvas") as GameObject;
            }
            else if (nowState == VRMeetingStateEnum.CheckAndWaitViveportState)
            {
                // Uses the cached UiPlatform: MobilePhone and Ipad each have their own prefab and
                // every other platform falls through to the PC one.
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    return Resources.Load("UIPrefab/MobileLoginCanvas") as GameObject;
                }
                else if (UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/IpadLoginCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/LoginCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.WelcomeState)
            {
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone ||
                    UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/MobileWelcomeStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/WelcomeStateCanvas") as GameObject;
                }
            }            
            else if (nowState == VRMeetingStateEnum.LoadPersonalResourceState)
            {
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    return Resources.Load("UIPrefab/MobileLoadPersonalResourceStateCanvas") as GameObject;
                }
                else if (UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/IpadLoadPersonalResourceStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/LoadPersonalResourceStateCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.ReleaseNoteState)
            {
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    return Resources.Load("UIPrefab/MobileReleaseNoteStateCanvas") as GameObject;
                }
                else if (UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/IpadReleaseNoteStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/ReleaseNoteStateCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.LanguageSelectionState)
            {
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone || UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/MobileLanguageSelectionStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/LanguageSelectionStateCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.WaitLoginState)
            {
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    return Resources.Load("UIPrefab/MobileWaitLoginStateCanvas") as GameObject;
                }
                else if (UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/IpadWaitLoginStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/WaitLoginStateCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.OnlineRoomState)
            {
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone || UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/MobileOnlineRoomStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/OnlineRoomStateCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.SelectAccountState)
            {
                return Resources.Load("UIPrefab/SelectAccountStateCanvas") as GameObject;
            }
            else if (nowState == VRMeetingStateEnum.BootUpScreenState)
            {
                return Resources.Load("UIPrefab/BootUpScreenStateCanvas") as GameObject;
            }
            else if (nowState == VRMeetingStateEnum.NewLobbyLandingState)
            {
                // NewLobbyLandingState shares the WaitLoginState prefabs on every platform.
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    return Resources.Load("UIPrefab/MobileWaitLoginStateCanvas") as GameObject;
                }
                else if (UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/IpadWaitLoginStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/WaitLoginStateCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.NewLobbyAvatarSelectionState)
            {
                if (UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    return Resources.Load("UIPrefab/MobileAvatarSelectionStateCanvas") as GameObject;
                }
                else if (UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/IpadAvatarSelectionStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/AvatarSelectionStateCanvas") as GameObject;
                }
            }
            else if (nowState == VRMeetingStateEnum.RTMPersonalOfficeState)
            {

                if (UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    return Resources.Load("UIPrefab/MobileRTMPersonalOfficeStateCanvas") as GameObject;
                }
                else if (UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    return Resources.Load("UIPrefab/IpadRTMPersonalOfficeStateCanvas") as GameObject;
                }
                else
                {
                    return Resources.Load("UIPrefab/RTMPersonalOfficeStateCanvas") as GameObject;
                }
            }
            else
            {
                // States without a mapped prefab get no canvas.
                return null;
            }
        }
        private void CheckLogoShowHideByStatus(VRMeetingStateEnum nowState)
        {
            // The two lobby avatar states return early and skip all the rules below.
            if (nowState == VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState)
            {
                HandleCornerLogoVisible(true, false);
                this.desktopViewer2DMenuController.ShowSyncLogo(true);
                return;
            }
            else if (nowState == VRMeetingStateEnum.NewLobbyAvatarSelectionState)
            {
                // In non-VR mode both corner logos and the sync logo are hidden; in VR mode only
                // the first corner logo and the sync logo show.
                if (VRSystem.instance.IsNonVRMode)
                {
                    //Behavior is different VRMeeting2DMenuManager::ShowLogosByDefault()
                    HandleCornerLogoVisible(false, false);
                    this.desktopViewer2DMenuController.ShowSyncLogo(false);
                }
                else
                {
                    HandleCornerLogoVisible(true, false);
                    this.desktopViewer2DMenuController.ShowSyncLogo(true);
                }
                return;
            }
            // Relies on enum order: states after the check-and-wait state, except the three named,
            // show only the second corner logo; NewLobbyLandingState hides both, and earlier
            // states show only the first.
            if (nowState > VRMeetingStateEnum.CheckAndWaitViveportState &&
                nowState != VRMeetingStateEnum.SelectAccountState && nowState != VRMeetingStateEnum.CheckSSOState && nowState != VRMeetingStateEnum.NewLobbyLandingState)
            {
                HandleCornerLogoVisible(false, true);
            }
            else if (nowState == VRMeetingStateEnum.NewLobbyLandingState)
            {
                HandleCornerLogoVisible(false, false);
            }
            else
            {
                HandleCornerLogoVisible(true, false);
            }
            // VR mode sets the sync logo here and returns, so the non-VR rules below never run in
            // VR mode.
            if (!VRSystem.instance.IsNonVRMode)
            {
                //Handle Sync logo visible in code
                if (nowState == VRMeetingStateEnum.WaitLoginState ||
                 nowState == VRMeetingStateEnum.SelectAccountState ||
                 nowState == VRMeetingStateEnum.BootUpScreenState ||
                 nowState == VRMeetingStateEnum.NewLobbyLandingState)
                {
                    this.desktopViewer2DMenuController.ShowSyncLogo(false);
                }
                else
                {
                    this.desktopViewer2DMenuController.ShowSyncLogo(true);
                }
                // Overrides the corner logos chosen above for these two states, hiding both.
                if (nowState == VRMeetingStateEnum.BootUpScreenState ||
                   nowState == VRMeetingStateEnum.NewLobbyLandingState)
                {
                    HandleCornerLogoVisible(false, false);
                }
                return;
            }

            // The mirror message is turned off for every state in non-VR mode.
            this.desktopViewer2DMenuController.SetMirrorMsgActive(false);
            // Like the VR branch, this hides both corner logos after the general rule above has
            // set them.
            if (nowState == VRMeetingStateEnum.OnlineRoomState ||
                nowState == VRMeetingStateEnum.BootUpScreenState)
            {
                HandleCornerLogoVisible(false, false);
            }
            // Listed states always hide the sync logo; for any other state it follows the social
            // menu, so an unlisted state entered while that menu is open keeps it hidden.
            if (nowState == VRMeetingStateEnum.ReleaseNoteState ||
            nowState == VRMeetingStateEnum.SelectVRNonVRModeState ||
            nowState == VRMeetingStateEnum.WelcomeState ||
            nowState == VRMeetingStateEnum.LanguageSelectionState ||
            nowState == VRMeetingStateEnum.WaitLoginState ||
            nowState == VRMeetingStateEnum.SetupInstructionState ||
            nowState == VRMeetingStateEnum.AvatarConfirmState ||
            nowState == VRMeetingStateEnum.SelectAvatarSetupWayState ||
            nowState == VRMeetingStateEnum.CheckCalibrationDataState ||
            nowState == VRMeetingStateEnum.AvatarHeadSelectionState ||
            nowState == VRMeetingStateEnum.AvatarOutfitSelectionState ||
            nowState == VRMeetingStateEnum.AvatarColorSelectionState ||
            nowState == VRMeetingStateEnum.OnlineRoomState ||
            nowState == VRMeetingStateEnum.SelectAccountState ||
            nowState == VRMeetingStateEnum.BootUpScreenState ||
            nowState == VRMeetingStateEnum.NewLobbyLandingState)
            {
                this.desktopViewer2DMenuController.ShowSyncLogo(false);
            }
            else
            {
                this.desktopViewer2DMenuController.ShowSyncLogo(!isLoginSocialMsgMenuOpened);
            }
        }
        private void CheckMsgTextByStatus(VRMeetingStateEnum nowState)
        {
            // Only the WaitLoginState and NewLobbyLandingState states pass true; every other state
            // passes false.
            if (nowState == VRMeetingStateEnum.WaitLoginState || nowState == VRMeetingStateEnum.NewLobbyLandingState)
            {
                instance.SetMsgTextEmpty(true);
            }
            else
            {
                instance.SetMsgTextEmpty(false);
            }
        }

        private void OnLoginSocialMsgMenuOpen(LoginSocialMsgMenuOpenEvent theEvent)
        {
            // The open-once flag is never cleared, so it keeps its value after the menu closes.
            isLoginSocialMsgMenuOpened = true;
            isSocialMsgMenuOpenedOnce = true;
            isLoginSocialComplete = false;
            EnableHotKeyToggle = false;
            // The open flag was just set, so this always hides the sync logo.
            this.desktopViewer2DMenuController.ShowSyncLogo(!isLoginSocialMsgMenuOpened);
            Open2DMenu();
        }
        private void OnLoginSocialComplete(LoginSocialCompleteEvent theEvent)
        {
            isLoginSocialMsgMenuOpened = false;
            isLoginSocialComplete = true;
            // Only VR mode shows the sync logo here; in non-VR mode it stays as the state logic
            // left it.
            if (!VRSystem.instance.IsNonVRMode)
            {
                this.desktopViewer2DMenuController.ShowSyncLogo(!isLoginSocialMsgMenuOpened);
            }

            // Keep2DMenuState is true unless a VR QuitToViewerState entry found the menu closed,
            // so by default the menu ends open.
            if (!Keep2DMenuState)
            {
                Close2DMenu();
            }
            else
            {
                Open2DMenu();
            }
            // Enabled last, so the open or close above cannot be undone by a hot-key press during
            // this call.
            EnableHotKeyToggle = true;
        }
        /// <summary>
        /// On/off DesktopViewer2DMenu by (Ctrl+M), checked every frame.
        /// </summary>
        protected virtual IEnumerator CheckDesktopViewerInputToggle()
        {
            // Runs once per frame for the manager's life; only StopCoroutine ends it.
            while (true)
            {
                if (EnableHotKeyToggle)
                {
                    // In non-VR mode only the debug combination is polled; the plain Ctrl+M path
                    // is VR only.
                    if (VRSystem.instance.IsNonVRMode)
                    {
                        HandleViewerDebugFunction();
                    }
                    else if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
                    {
                        // GetKeyDown fires once per press while a Control key is held; Shift does
                        // not block it here.
                        if (Input.GetKeyDown(KeyCode.M))
                        {
                            ToggleDesktopViewer();
                        }
                    }
                }
                yield return null;
            }
        }

        private void HandleViewerDebugFunction()
        {
            // Without the debug argument this handler does nothing.
            if (!isEnableViewerDebug)
            {
                return;
            }
            // All three keys are needed: either Control, either Shift, and M pressed this frame.
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            {
                if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
                {
                    if (Input.GetKeyDown(KeyCode.M))
                    {
                        // Passes true, so the laser pointer's viewer mode is set together with the
                        // menu toggle.
                        ToggleDesktopViewer(true);
                    }
                }
            }
        }

        /// <summary>
        /// Open 2DMenu
        /// </summary>
        private void Open2DMenu()
        {
            Debug.LogFormat("[{0}:Open2DMenu] Open 2D Menu", TAG);

            // With no controller the method logs and returns, leaving isOpen and input unchanged.
            if (this.desktopViewer2DMenuController == null)
            {
                Debug.LogWarningFormat("[{0}:Open2DMenu] desktopViewer2DMenuController is null", TAG);
                return;
            }

            this.desktopViewer2DMenuController.Open();
            // Set after the controller opens, so IsOpen is true only when the open call has
            // returned.
            isOpen = true;
            // Non-VR mode disables other input while the menu is open; Close2DMenu turns it back
            // on.
            if (VRSystem.instance.IsNonVRMode)
            {
                IInputManager.DisableInput(true);
            }

            // Null-checks VRSystem here, although IsNonVRMode was read on it just above.
            if (VRSystem.instance != null && VRSystem.instance.HmdManager != null)
            {
                VRSystem.instance.HmdManager.IsDesktopMenuDeactive = false;
            }

            // Fired last, after the open flag, input and HMD flag have been updated.
            EventBus.TriggerEvent(new Open2DMenuEvent());
        }

        /// <summary>
        /// Close 2DMenu
        /// </summary>
        private void Close2DMenu()
        {
            Debug.LogFormat("[{0}:Close2DMenu] Close 2D Menu", TAG);

            if (this.desktopViewer2DMenuController == null)
            {
                Debug.LogWarningFormat("[{0}:Close2DMenu] desktopViewer2DMenuController is null", TAG);
                return;
            }

            this.desktopViewer2DMenuController.Close();
            // Cleared whether or not the menu had been open.
            isOpen = false;
            if (VRSystem.instance.IsNonVRMode)
            {
                // Undoes the input block from Open2DMenu, but only in non-VR mode.
                IInputManager.DisableInput(false);
            }

            if (VRSystem.instance != null && VRSystem.instance.HmdManager != null)
            {
                VRSystem.instance.HmdManager.IsDesktopMenuDeactive = true;
            }

            // Fired after all flags are updated, mirroring Open2DMenu.
            EventBus.TriggerEvent(new Close2DMenuEvent());
        }

        /// <summary>
        /// Toggle 2DMenu On/Off state.
        /// </summary>
        public void ToggleDesktopViewer(bool isNeedControlLaser = false)
        {
            // Unlike Open2DMenu, a missing controller is logged as an error here.
            if (this.desktopViewer2DMenuController == null)
            {
                Debug.LogError("desktopViewer2DMenuController is null");
                return;
            }

            // The laser's viewer mode is set to the opposite of the menu's current visibility, so
            // it becomes true when the menu is about to open.
            if (isNeedControlLaser && VRMeetingControllerLaserPointerManager.instance != null)
            {
                VRMeetingControllerLaserPointerManager.instance.IsViewerMode = !this.desktopViewer2DMenuController.gameObject.activeSelf;
            }

            // Decides by the menu object's activeSelf, not the static isOpen flag.
            if (this.desktopViewer2DMenuController.gameObject.activeSelf)
            {
                Close2DMenu();
            }
            else
            {
                Open2DMenu();
            }
        }

        /// <summary>
        /// Coroutine to check Screen resolution change.
        /// </summary>
        private IEnumerator CheckScreenResolutionChange()
        {
            // Reads the orientation once before the first wait, so UiOrientation is set before any
            // change event can fire.
            uiOrientation = CheckCurrentScreenOrientation();

            while (true)
            {
                // Polls every 0.2 seconds; despite the name, only orientation is compared, not
                // resolution.
                yield return this.checkUiWaitSeconds;

                // Check Ui orientation change.
                ViewerModeUiOrientation newUiOrientation = CheckCurrentScreenOrientation();
                // An event fires only on a change, so a steady window produces no events.
                if (uiOrientation != newUiOrientation)
                {
                    Debug.LogFormat("[{0}::{1}] Detect Ui Orientation change. Old:{2}, New:{3}", TAG, nameof(CheckScreenResolutionChange), uiOrientation, newUiOrientation);
                    uiOrientation = newUiOrientation;

                    // The static field is updated before the event fires, so listeners reading
                    // UiOrientation see the new value.
                    EventBus.TriggerEvent(new ViewerModeUiOrientationChangeEvent(uiOrientation));
                }
            }
        }
        private ViewerModeUiOrientation CheckCurrentScreenOrientation()
        {
            // Uses the window size, not the monitor's resolution: 1920x1080 gives 1.78, which is
            // Landscape.
            float ratio = (float)Screen.width / (float)Screen.height;

            // A square window gives exactly 1.0 and counts as Portrait; a zero height gives
            // infinity, which is Landscape, or NaN for 0/0, which is Portrait.
            if (ratio > 1.0f)
            {
                return ViewerModeUiOrientation.Landscape;
            }
            else
            {
                return ViewerModeUiOrientation.Portrait;
            }
        }
        #endregion
    }
}
