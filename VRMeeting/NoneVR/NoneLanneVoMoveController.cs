/*
 * Drives the desktop camera in non-VR viewer mode in place of headset tracking. Start turns off
 * the pose driver and controller tracking and sets the camera height, and Update then reads mouse
 * and keyboard every frame. In first-person mode a right-button drag turns the view. In
 * first-person and god modes, W/A/S/D step and Q/E turn; a step that leaves the teleport floor is
 * pulled back, and both controllers follow the camera. A left double click on the displayed image
 * is mapped onto the view camera's render texture and cast into the scene to teleport.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.UI;
using VRMeeting.Events.ViewerMode;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Teleport;

namespace VRMeeting.NoneVR
{
    // Camera拖曳移動工具
    public class NoneLanneVoMoveController : MonoBehaviour
    {
        /// <summary>
        /// Its reference resolution and match mode decide how mouse pixels are turned into canvas
        /// units and into positions on the image.
        /// </summary>
        [SerializeField]
        private CanvasScaler canvasScaler = null;
        /// <summary>
        /// The UI image that shows the view camera's picture; its anchored position and size locate
        /// a click on that picture.
        /// </summary>
        [SerializeField]
        private RectTransform imageRectTrans = null;

        /// <summary>
        /// Supplies the camera mode, the host teleport lock, the hidden-icon flag and the view
        /// camera; Start and Update read it without a null check, so it has to be assigned.
        /// </summary>
        [SerializeField]
        private OnlineRoomStateCanvasController nonVrRoomStateController = null;

        // 不同步鍵
        [SerializeField]
        private float stepDistanceForward = 0.3f;
        /// <summary>
        /// Start replaces the inspector values of the step distances with 0.03 units and the
        /// interval with 0 seconds.
        /// </summary>
        [SerializeField]
        private float stepDistanceBack = 0.15f;
        [SerializeField]
        private float stepDistanceLateral = 0.1f;
        /// <summary>
        /// Seconds between repeated steps while a key is held; the first step on a key press
        /// happens at once.
        /// </summary>
        [SerializeField]
        private float stepInterval = 0.2f;
        /// <summary>
        /// Degrees that Q or E turn the camera per frame, not scaled by frame time.
        /// </summary>
        [SerializeField]
        private float keyboardRotateSpeed = 1.5f;

        /// <summary>
        /// Multipliers on the Mouse X and Mouse Y axes while the right button is held; the debug
        /// panel changes them through the public properties.
        /// </summary>
        [SerializeField]
        private float rotateSensitivityX = 15f;
        [SerializeField]
        private float rotateSensitivityY = 15f;
        /// <summary>
        /// Limits for the accumulated mouse Y value; it is negated when applied, so the camera
        /// looks at most 60 degrees up and 45 degrees down.
        /// </summary>
        [SerializeField]
        private float rotateMinimumY = -45f;
        [SerializeField]
        private float rotateMaximumY = 60f;

        /// <summary>
        /// Icon that follows the cursor while the right button turns the view; its rect is moved to
        /// the cursor in canvas units.
        /// </summary>
        [SerializeField]
        private GameObject cameraRotateIcon = null;
        [SerializeField]
        private RectTransform cameraRotateIconRect = null;

        //----

        private Camera viewCamera;
        /// <summary>
        /// The rig's head camera, which this controller moves and turns directly.
        /// </summary>
        private Camera mainCamera;
        /// <summary>
        /// Target of the view camera; its pixel size turns normalized click positions into ray
        /// coordinates, and UpdateRenderTextureSize can replace it.
        /// </summary>
        private RenderTexture renderTexture;

        private Vector2 canvasScalerSize
        {
            // Reference resolution in canvas units, not the current screen size.
            get { return new Vector2(canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.y); }
        }

        private Vector2 renderTextureSize
        {
            get { return new Vector2(renderTexture.width, renderTexture.height); }
        }

        private Vector2 ImageRectTransAnchorPos
        {
            get { return imageRectTrans.anchoredPosition; }
        }

        private Vector2 ImageRectTransSize
        {
            get { return imageRectTrans.rect.size; }
        }

        private Vector2 CurrentWindowSize
        {
            get { return new Vector2(Screen.width, Screen.height); }
        }

        private GameObject cameraRigRoot
        {
            get { return VRSystem.instance.CameraRigRoot; }
        }

        private Vector3 mainCameraForwardVector
        {
            // Camera forward with y dropped and renormalized, so steps stay level whatever the
            // pitch; e.g. forward (0, -0.5, 0.866) gives (0, 0, 1).
            get { return new Vector3(mainCamera.transform.forward.x, 0, mainCamera.transform.forward.z).normalized; }
        }

        // 相機鍵盤移動計時
        private float stepForwardTimer = 0f;
        /// <summary>
        /// Countdown timers for held-key repeats, one per direction; the lateral timer is shared by
        /// A and D.
        /// </summary>
        private float stepBackTimer = 0f;
        private float stepLateralTimer = 0f;
        /// <summary>
        /// Starts as None, for which Input.GetKey reports false, so no lateral repeat happens
        /// before A or D is pressed.
        /// </summary>
        private KeyCode lastLateralKey = KeyCode.None;

        private Vector3 mainCameraRightVector
        {
            get { return new Vector3(mainCamera.transform.right.x, 0, mainCamera.transform.right.z).normalized; }
        }

        #region Click_data

        /// <summary>
        /// A second left click counts as a double click only if it comes within 0.5 s and 3 pixels
        /// of the recorded first click.
        /// </summary>
        private readonly float CLICK_PERIOD = 0.5f;
        private readonly float CLICK_MAX_DELTA = 3f;

        private float lastClickTime = 0;
        private Vector2 lastClickPos = Vector2.zero;

        // 滑鼠旋轉視角數值
        private float mouseCameraRotationY = 0f;

        #endregion

        #region Rotation

        public float RotateSensitivityX
        {
            get { return rotateSensitivityX; }
            set
            {
                // No bounds are applied; the debug panel changes the value in steps of 0.2.
                rotateSensitivityX = value;
                Debug.Log("[NoneLanneVoMoveController] Set RotateSensitivityX: " + rotateSensitivityX);
            }
        }

        public float RotateSensitivityY
        {
            get { return rotateSensitivityY; }
            set
            {
                rotateSensitivityY = value;
                Debug.Log("[NoneLanneVoMoveController] Set RotateSensitivityY: " + rotateSensitivityY);
            }
        }

        /// <summary>
        /// Set from SpectatorCameraActiveEvent; while true, mouse look, keyboard movement and
        /// double-click teleport all stop.
        /// </summary>
        private bool isSpectatorCameraActive = false;
        /// <summary>
        /// Bit mask holding only the Teleport layer, set in Start; every raycast in this class hits
        /// only that layer.
        /// </summary>
        private int layerMask = 0;//層罩

        #endregion
        /// <summary>
        /// Paired with the unsubscribe in OnDisable, so a disabled controller gets no spectator
        /// events.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<SpectatorCameraActiveEvent>(OnSpectatorCameraActiveEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<SpectatorCameraActiveEvent>(OnSpectatorCameraActiveEvent);
        }

        private void Start()
        {
            layerMask = (1 << LayerMask.NameToLayer("Teleport"));//拿層罩

            // The view camera may be missing; renderTexture then stays null and
            // HandleMouseClickMove returns without casting a ray.
            viewCamera = nonVrRoomStateController.ViewCamera;
            if (viewCamera != null)
            {
                renderTexture = viewCamera.targetTexture;
            }

            mainCamera = VRSystem.instance.HmdManager.CameraHeadObj.GetComponent<Camera>();
            // Makes the head camera render as a plain desktop camera and starts it facing along
            // its parent's axes.
            mainCamera.stereoTargetEye = StereoTargetEyeMask.None;
            mainCamera.transform.localEulerAngles = Vector3.zero;

            // 關掉位置偵測
            var posDriver = mainCamera.GetComponent<UnityEngine.SpatialTracking.TrackedPoseDriver>();
            if (posDriver != null)
            {
                // The pose driver would otherwise overwrite, every frame, the position and
                // rotation this controller sets.
                posDriver.enabled = false;
            }

            // 關掉控制器按鍵作用
            DisableVrControllerLogic();

            // 根據站姿設定值調整高度
            float standPoseCamHeight = VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight;
            Debug.Log($"[NoneLanneVoMoveController::Start] StandPoseHmdHeight:{standPoseCamHeight}");
            // The camera sits at the user's stand-pose headset height above the rig origin; e.g.
            // 1.6 gives local position (0, 1.6, 0).
            mainCamera.transform.localPosition = Vector3.up * standPoseCamHeight;

            // With these values each held-key frame steps 0.03 units, because an interval of 0
            // lets the repeat branch fire every frame.
            stepDistanceForward = 0.03f;
            stepDistanceBack = 0.03f;
            stepDistanceLateral = 0.03f;
            stepInterval = 0f;
        }

        public void UpdateRenderTextureSize(RenderTexture rTexture)
        {
            Debug.Log("[NoneLanneVoMoveController::UpdateRenderTextureSize] ");
            // Only the texture reference changes; the view camera found in Start is kept, and the
            // next double click uses the new pixel size.
            renderTexture = rTexture;
        }

        public void OnPointerEnter(BaseEventData data)
        {
        }

        public void OnDrag(BaseEventData data)
        {
        }

        public void OnPointerClick(BaseEventData eventData)
        {
            // The cast throws if the event data is not a PointerEventData.
            PointerEventData pData = (PointerEventData)eventData;
            if (pData.button == PointerEventData.InputButton.Left)
            {
                if (nonVrRoomStateController != null)
                {
                    // Every left click is reported to the room controller, whatever the mode or
                    // lock state.
                    nonVrRoomStateController.IsMouseClickDetected = true;
                    // Double-click teleport works only in god and first-person modes. Because &&
                    // short-circuits, IsDoubleClick runs only after every earlier check passes, so
                    // clicks during a host lock, hidden icons, spectator view or a shown 360 video
                    // are never recorded as a first click.
                    if (nonVrRoomStateController.NowMode == OnlineRoomStateCanvasController.CameraMode.God
                        || nonVrRoomStateController.NowMode == OnlineRoomStateCanvasController.CameraMode.FirstPerson)
                    {
                        // 只偵測左鍵雙擊
                        if (!nonVrRoomStateController.IsHostLockTeleport
                            && !nonVrRoomStateController.IsHideIcon
                            && !isSpectatorCameraActive
                            && !HTCMoviePlayer.Video360SphereManager.Instance.IsShow
                            && IsDoubleClick(pData)
                            && dragDelta <= 2.0f)
                        {
                            // 雙擊移動，需要點擊位置轉成Camera視角內的相對位置
                            HandleMouseClickMove(pData.position);
                        }
                    }
                }
            }

            // Touches carry finger ids from 0 upward while the mouse uses negative ids, so this
            // clears the touch data after a first-finger tap.
            if (pData.pointerId == 0) // touch device
            {
                // touch 資料歸零
                ResetTouchInfo();
            }
        }

        private void Update()
        {
            // Mouse look runs only in first-person mode. Other modes hide the rotation icon every
            // frame, which costs nothing once the icon is already hidden.
            if (nonVrRoomStateController.NowMode == OnlineRoomStateCanvasController.CameraMode.FirstPerson)
            {
                HandleMouseLook();
            }
            else
            {
                SetRotationIconVisible(false);
            }

            // Keyboard movement runs in both first-person and god modes, but not during a host
            // teleport lock, spectator view or a shown 360 video.
            if (nonVrRoomStateController.NowMode == OnlineRoomStateCanvasController.CameraMode.FirstPerson || nonVrRoomStateController.NowMode == OnlineRoomStateCanvasController.CameraMode.God)
            {
                if (!nonVrRoomStateController.IsHostLockTeleport 
                    && !isSpectatorCameraActive 
                    && !HTCMoviePlayer.Video360SphereManager.Instance.IsShow)
                { 
                    HandleKeyboardMove(); 
                }
            }
        }

        private void HandleMouseLook()
        {
            // 右鍵轉動視角
            if (mainCamera == null || isSpectatorCameraActive)
            {
                return;
            }

            // Releasing the right button hides the icon and leaves the view unchanged.
            if (!Input.GetMouseButton(1))
            {
                SetRotationIconVisible(false);
                return;
            }

            // Converts screen pixels to canvas reference units along the axis the scaler matches;
            // e.g. a 1920-wide reference on a 960-pixel window gives 2, so cursor x 480 puts the
            // icon at 960.
            float scaleFactor = IsFillWidth() ? canvasScalerSize.x / CurrentWindowSize.x : canvasScalerSize.y / CurrentWindowSize.y;
            cameraRotateIconRect.anchoredPosition = new Vector2(Input.mousePosition.x * scaleFactor, Input.mousePosition.y * scaleFactor);

            SetRotationIconVisible(true);

            // Yaw builds on the camera's current local yaw, so Q/E turns and teleport facing carry
            // over; pitch is kept separately so that it can be clamped.
            float cameraRotationX = mainCamera.transform.localEulerAngles.y + Input.GetAxis("Mouse X") * rotateSensitivityX;
            mouseCameraRotationY += Input.GetAxis("Mouse Y") * rotateSensitivityY;

            mouseCameraRotationY = Mathf.Clamp(mouseCameraRotationY, rotateMinimumY, rotateMaximumY);

            // The value is negated because a positive X Euler angle tilts the camera down; e.g.
            // Mouse Y 1 at sensitivity 15 gives -15, looking 15 degrees up.
            mainCamera.transform.localEulerAngles = new Vector3((-mouseCameraRotationY), cameraRotationX, 0);
        }

        private void HandleKeyboardMove()
        {
            bool isEverMove = false;
            // 改成改轉向
            if (Input.GetKey(KeyCode.Q))
            {
                // Turning about world up keeps a pitched camera from rolling.
                mainCamera.transform.Rotate(Vector3.up, -keyboardRotateSpeed, Space.World);
            }

            if (Input.GetKey(KeyCode.E))
            {
                mainCamera.transform.Rotate(Vector3.up, keyboardRotateSpeed, Space.World);
            }

            // The position before any step, which HandleAvatarOutside uses to pull the camera
            // back.
            Vector3 lastHmdPosition = mainCamera.transform.position;
            // The non-short-circuit | runs all three handlers every frame, so every timer advances
            // and forward, back and sideways steps can combine in one frame.
            if (isEverMove | HandleKeyboardForward() | HandleKeyboardBack() | HandleKeyboardLateral())
            {
                // Clamping runs before the controllers are placed, so they follow the corrected
                // position.
                HandleAvatarOutside(lastHmdPosition);

                // 場景傳送兩個controller
                VRSystem.instance.LeftControllerManager.ControllerObj.transform.position = mainCamera.transform.position - Vector3.up * 0.7f;
                VRSystem.instance.LeftControllerManager.ControllerObj.transform.rotation = mainCamera.transform.rotation;
                VRSystem.instance.RightControllerManager.ControllerObj.transform.position = mainCamera.transform.position - Vector3.up * 0.7f;
                VRSystem.instance.RightControllerManager.ControllerObj.transform.rotation = mainCamera.transform.rotation;

                // 廣播teleport event供影片播放器使用 隨便丟一個EventArgs -> 視角改變
                EventBus.TriggerEvent(new ViewerModeAvatarMoveEvent());
            }
        }

        private bool HandleKeyboardForward()
        {
            bool isMove = false;
            // The press frame steps at once and starts the countdown. While the key stays held the
            // timer drops by frame time, and another step is taken each time it reaches zero. With
            // a 0.2 s interval, holding W for 0.5 s steps at about 0, 0.2 and 0.4 s.
            if (Input.GetKeyDown(KeyCode.W))
            {
                mainCamera.transform.position += mainCameraForwardVector * stepDistanceForward;
                isMove = true;
                stepForwardTimer = stepInterval;
            }
            if (Input.GetKey(KeyCode.W))
            {
                if (stepForwardTimer > 0f)
                {
                    stepForwardTimer -= Time.deltaTime;
                }
                else
                {
                    stepForwardTimer = stepInterval;
                    mainCamera.transform.position += mainCameraForwardVector * stepDistanceForward;
                    isMove = true;
                }
            }

            return isMove;
        }

        private bool HandleKeyboardBack()
        {
            bool isMove = false;
            // Same timing as forward, along the negated flat forward vector.
            if (Input.GetKeyDown(KeyCode.S))
            {
                mainCamera.transform.position += -mainCameraForwardVector * stepDistanceBack;
                isMove = true;
                stepBackTimer = stepInterval;
            }
            if (Input.GetKey(KeyCode.S))
            {
                if (stepBackTimer > 0f)
                {
                    stepBackTimer -= Time.deltaTime;
                }
                else
                {
                    stepBackTimer = stepInterval;
                    mainCamera.transform.position += -mainCameraForwardVector * stepDistanceBack;
                    isMove = true;
                }
            }

            return isMove;
        }

        private bool HandleKeyboardLateral()
        {
            bool isMove = false;
            // A and D share one timer, and the key pressed last sets the repeat direction. If both
            // go down in the same frame, both steps apply and cancel each other, and D becomes the
            // repeat key.
            if (Input.GetKeyDown(KeyCode.A))
            {
                lastLateralKey = KeyCode.A;
                mainCamera.transform.position += -mainCameraRightVector * stepDistanceLateral;
                stepLateralTimer = stepInterval;
                isMove = true;
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                lastLateralKey = KeyCode.D;
                mainCamera.transform.position += mainCameraRightVector * stepDistanceLateral;
                stepLateralTimer = stepInterval;
                isMove = true;
            }

            // Repeats stop when the last pressed key is released, even if the other lateral key is
            // still held.
            if (Input.GetKey(lastLateralKey))
            {
                if (stepLateralTimer > 0f)
                {
                    stepLateralTimer -= Time.deltaTime;
                }
                else
                {
                    stepLateralTimer = stepInterval;
                    Vector3 moveDir = (lastLateralKey == KeyCode.A) ? (-mainCameraRightVector) : (mainCameraRightVector);
                    mainCamera.transform.position += moveDir * stepDistanceLateral;
                    isMove = true;
                }
            }

            return isMove;
        }

        private void HandleAvatarOutside(Vector3 lastHmdPosition)
        {
            // Moves back toward the previous position in quarters (25%, 50%, 75%, then the
            // previous position itself) and keeps the first point still over the teleport floor.
            // If none of them is, the camera stays outside. E.g. a 0.03 step past the edge is
            // first tried 0.0075 units back.
            if (IsOutSide(mainCamera.transform.position))
            {
                Debug.Log($"[NoneLanneVoMoveController::HandleAvatarOutside] Outside Pos:{mainCamera.transform.position}, last Pos:{lastHmdPosition}");
                for (int i = 1; i <= 4; i++)
                {
                    Vector3 tempPos = Vector3.Lerp(mainCamera.transform.position, lastHmdPosition, i * 0.25f);
                    if (!IsOutSide(tempPos))
                    {
                        Debug.Log($"[NoneLanneVoMoveController::HandleAvatarOutside] Detect avatar outside by keyboard, force modify position. New pos:{tempPos}");
                        mainCamera.transform.position = tempPos;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 檢查是否超出框框了
        /// </summary>
        /// <param name="hmdPos"></param>
        /// <returns></returns>
        private bool IsOutSide(Vector3 hmdPos)
        {
            // The ray starts 2 units above the point and runs 10 units, so it finds a
            // Teleport-layer collider from 2 above to 8 below the point; no hit means outside.
            RaycastHit hit;
            // 往下fire出射線，確認是否有在區域內
            if (Physics.Raycast(hmdPos + Vector3.up * 2f, Vector3.down, out hit, 10f, layerMask))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 滑鼠點擊環場圖點移動位置
        /// </summary>
        /// <param name="inputPosition"></param>
        private void HandleMouseClickMove(Vector2 inputPosition)
        {
            // Needs both the view camera and its texture; without either, the click is ignored.
            if (viewCamera == null || renderTexture == null)
            {
                return;
            }

            // 取得滑鼠位置以及放大縮小比例，主要目的為取得點擊內容雖然已知道了現在的RenderTexture大小，
            // 但如果直接使用滑鼠位置，由於螢幕解析度與現在的Render大小不同，所以點擊內容會與影片顯示錯位
            Vector2 hitPos = inputPosition;

            // The scaler methods read Input.mousePosition, not inputPosition, and return the click
            // as a 0 to 1 fraction of the image. Multiplying by the render-texture size gives
            // pixels on that texture; e.g. (0.5, 0.25) on 1280x720 gives (640, 180).
            Vector2 normalizedHitPositionOnScreen = IsFillWidth() ? GetPointWithWidthScaler() : GetPointWithHeightScaler();
            hitPos = new Vector2(normalizedHitPositionOnScreen.x * renderTextureSize.x, normalizedHitPositionOnScreen.y * renderTextureSize.y);
            FireCameraRay(hitPos);
        }

        private void FireCameraRay(Vector2 hitPos)
        {
            // The view camera renders into that texture, so its screen space is the texture's
            // pixels and the ray passes through the clicked spot.
            Ray ray = viewCamera.ScreenPointToRay(hitPos);
            RaycastHit hitResult = new RaycastHit();
            // 撞到的transform是傳送點
            if (Physics.Raycast(ray, out hitResult, 100f, layerMask))
            {
                // A hit on a TeleportableObject whose tag is NONE is refused; any other
                // Teleport-layer hit teleports, including objects without that component.
                Debug.Log($"[FireCameraRay] hit:{hitResult.point}");
                // 如果撞到的是 teleportable物件需要特別判斷是否是teleport-able
                if (hitResult.transform != null &&
                    hitResult.transform.GetComponent<TeleportableObject>() != null &&
                    hitResult.transform.GetComponent<TeleportableObject>().CurrentTeleportingTag == TeleportingTag.NONE)
                {
                    Debug.Log($"[FireCameraRay] Invalid teleport area.");
                    return;
                }
                Vector3 camPos = mainCamera.transform.position;
                // Faces the target at the camera's own height, so the turn is yaw only, and this
                // happens before the teleport event is raised.
                mainCamera.transform.LookAt(new Vector3(hitResult.point.x, camPos.y, hitResult.point.z));
                EventBus.TriggerEvent(new StartTeleportingEvent(hitResult.point, Vector3.zero, false, false, 0f)); // 控制器傳送
                EventBus.TriggerEvent(new ViewerModeAvatarTeleportEvent()); // 廣播teleport event供影片播放器使用 隨便丟一個EventArgs -> 傳送
            }
        }

        // Canvas scaler是否為fill width
        private bool IsFillWidth()
        {
            // Only an exact 0 counts as matching width; any other value, including blends of width
            // and height, takes the height path.
            return canvasScaler.matchWidthOrHeight == 0;
        }

        // 計算canvas scale in height
        private Vector2 GetPointWithHeightScaler()
        {
            // With height matching, the reference area fills the window height and is centred
            // across it, so the side margin is subtracted from x. The image is taken as centred
            // vertically in that area and shifted by its anchored position, and the remainder is
            // divided by the image's on-screen size.
            Vector3 inputPos = Input.mousePosition;
            float scaleFactor = CurrentWindowSize.y / canvasScalerSize.y;
            float scaledCanvasScalerHeight = scaleFactor * canvasScalerSize.y;
            float scaledCanvasScalerWidth = scaleFactor * canvasScalerSize.x;
            float scaledImgRectHeight = scaleFactor * ImageRectTransSize.y;
            float scaledImgRectWidth = scaleFactor * ImageRectTransSize.x;
            float scaledCanvasScalerHeightOffset = (scaledCanvasScalerHeight - scaledImgRectHeight) / 2f;

            float screenWidthOffset = (CurrentWindowSize.x - scaledCanvasScalerWidth) / 2f;
            float screenWidthX = inputPos.x - screenWidthOffset - ImageRectTransAnchorPos.x * scaleFactor;
            float screenHeightY = inputPos.y - scaledCanvasScalerHeightOffset - ImageRectTransAnchorPos.y * scaleFactor;

            return new Vector2(screenWidthX / scaledImgRectWidth, screenHeightY / scaledImgRectHeight);
        }

        // 計算canvas scale in width
        private Vector2 GetPointWithWidthScaler()
        {
            Vector3 inputPos = Input.mousePosition;
            // Width matching: the scale is window width over reference width, and the reference
            // area is centred vertically. E.g. a 960x600 window with a 1920x1080 reference and
            // image and a zero anchor gives scale 0.5 and margin (600-540)/2 = 30, so cursor (480,
            // 300) maps to (480/960, 270/540) = (0.5, 0.5).
            float scaleFactor = CurrentWindowSize.x / canvasScalerSize.x;
            float scaledCanvasScalerHeight = scaleFactor * canvasScalerSize.y;
            float scaledCanvasScalerWidth = scaleFactor * canvasScalerSize.x;
            float scaledImgRectHeight = scaleFactor * ImageRectTransSize.y;
            float scaledImgRectWidth = scaleFactor * ImageRectTransSize.x;
            float screenHeightOffset = (CurrentWindowSize.y - scaledCanvasScalerHeight) / 2f;
            float canvasWidthOffset = (scaledCanvasScalerWidth - scaledImgRectWidth) / 2f;
            float imageHeightOffset = (scaledCanvasScalerHeight - scaledImgRectHeight) / 2f;

            float screenWidthX = inputPos.x - canvasWidthOffset - ImageRectTransAnchorPos.x * scaleFactor;
            float screenHeightY = inputPos.y - imageHeightOffset - screenHeightOffset - ImageRectTransAnchorPos.y * scaleFactor;

            return new Vector2(screenWidthX / scaledImgRectWidth, screenHeightY / scaledImgRectHeight);
        }

        private Vector2 GetMobilePointWithHeightScaler()
        {
            Vector3 inputPos = Input.mousePosition;

            float scaleFactor = CurrentWindowSize.y / canvasScalerSize.y;
            float scaledImgRectHeight = scaleFactor * ImageRectTransSize.y;
            float scaledImgRectWidth = scaleFactor * ImageRectTransSize.x;
            // For an image scaled taller than the window, half the overflow is added to y before
            // dividing; e.g. an image 1200 pixels tall on a 1080 window adds 60.
            float imageHeightOffset = (scaledImgRectHeight - CurrentWindowSize.y) / 2;

            return new Vector2(inputPos.x / scaledImgRectWidth, (inputPos.y + imageHeightOffset) / scaledImgRectHeight);
        }

        private Vector2 GetMobilePointWithWidthScaler()
        {
            Vector3 inputPos = Input.mousePosition;

            float scaleFactor = CurrentWindowSize.x / canvasScalerSize.x;
            float scaledImgRectHeight = scaleFactor * ImageRectTransSize.y;
            float scaledImgRectWidth = scaleFactor * ImageRectTransSize.x;
            // The same for horizontal overflow: half the extra image width is added to x, while y
            // is divided directly.
            float imageWidthOffset = (scaledImgRectWidth - CurrentWindowSize.x) / 2;

            return new Vector2((inputPos.x + imageWidthOffset) / scaledImgRectWidth, inputPos.y / scaledImgRectHeight);
        }

        private void OnSpectatorCameraActiveEvent(SpectatorCameraActiveEvent inEvent)
        {
            Debug.Log("[NoneLanneVoMoveController::OnSpectatorCameraActiveEvent] inEvent:" + inEvent);
            // Only the isActive flag is used.
            isSpectatorCameraActive = inEvent.isActive;
        }

        #region Double click event

        private bool IsDoubleClick(PointerEventData data)
        {
            int clickCount = data.clickCount;
            // 非左鍵換歸零
            if (data.button != PointerEventData.InputButton.Left)
            {
                ResetClickValues();
                return false;
            }
            // A first left click only records its time and position, and never counts as a double
            // click by itself.
            if (clickCount == 1 && data.button == PointerEventData.InputButton.Left)
            {
                // 第一次左鍵記錄時間存下相關位置資訊
                lastClickTime = data.clickTime;
                lastClickPos = data.position;
                return false;
            }
            else if (clickCount > 1)
            {
                // 此用實現有Bug，在第一次單擊後，快速切換位置時，兩次點擊的位置相差過大
                // 導致必須等待下一次的clickCount，但是若下一次不是clickCount，導致click紀錄變成虛無。
                // 目前必須多點擊兩次才能有雙擊效果的完成。 
                if (lastClickTime == 0 
                    || (data.clickTime - lastClickTime > CLICK_PERIOD) 
                    || Vector2.Distance(lastClickPos, data.position) > CLICK_MAX_DELTA)
                {
                    // A later click that is too late, too far away, or has no recorded first click
                    // becomes the new first click. E.g. clicks at 10.0 s and 10.3 s, 2 pixels
                    // apart, pass; a second click at 10.6 s fails because 0.6 exceeds 0.5.
                    lastClickTime = data.clickTime;
                    lastClickPos = data.position;
                    return false;
                }
                else
                {
                    // 在區域內時，回傳true
                    ResetClickValues();
                    return true;
                }
            }
            return false;
        }

        private void ResetClickValues()
        {
            lastClickTime = 0;
            lastClickPos = Vector2.zero;
        }

        #endregion

        #region Mobile touch values

        private float lastTouchTime = 0f;
        private Vector2 lastTouchEnterPos = Vector2.zero;
        private Vector2 lastTouchTempPos = Vector2.zero;
        private float dragDelta = 0;

        // 滑鼠靈敏度
        public float sensitivyValue = 0.2f;

        /// <summary>
        /// Clears the touch record, including dragDelta, which OnPointerClick checks before a
        /// double-click move.
        /// </summary>
        private void ResetTouchInfo()
        {
            lastTouchTime = 0f;
            lastTouchEnterPos = Vector2.zero;
            lastTouchTempPos = Vector2.zero;

            dragDelta = 0;
        }
        #endregion

        private void SetRotationIconVisible(bool value)
        {
            // Raises the visibility event and toggles the icon only on an actual change, so a call
            // every frame raises no repeated events.
            if (cameraRotateIcon != null && cameraRotateIcon.activeSelf != value)
            {
                EventBus.TriggerEvent(new ViewerModeRotationIconVisibleEvent(value));
                cameraRotateIcon.SetActive(value);
            }
        }

        /// <summary>
        /// 停用手把操作
        /// </summary>
        private void DisableVrControllerLogic()
        {
            // Each controller is checked separately, so a missing one does not stop the other from
            // being handled.
            var leftControllerObj = VRSystem.instance.LeftControllerManager.ControllerObj;
            if (leftControllerObj != null)
            {
                DisableSteamVrControllerLogic(leftControllerObj);
            }

            var rightControllerObj = VRSystem.instance.RightControllerManager.ControllerObj;
            if (rightControllerObj != null)
            {
                DisableSteamVrControllerLogic(rightControllerObj);
            }
        }

        private void DisableSteamVrControllerLogic(GameObject obj)
        {
            if (obj == null)
                return;

            var pose = obj.GetComponent<Valve.VR.SteamVR_Behaviour_Pose>();
            if (pose == null)
                return;

            // With the pose behaviour off, physical controller tracking stops moving the object,
            // and HandleKeyboardMove places it instead.
            pose.enabled = false;
        }
    }
}
