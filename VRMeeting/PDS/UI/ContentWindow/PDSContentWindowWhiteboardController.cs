/*
 * Runs one whiteboard content window, which is either opened locally through Open or rebuilt from
 * server data through SetupPublishedContentWindowData. Both paths place the board, set up the
 * capture and board helpers and raise WhiteboardWindowOpenEvent. Line, clear and drawing events
 * from the event bus reach every whiteboard window, so each handler filters by uid, by object
 * identity or by the published guid. Publishing saves a PublishedContentWindowData record through
 * VrMeetingWebServiceHelper and then messages the other players; unpublishing deletes that record.
 * Edit mode is never set directly. Requests go out as PDSWhiteboardTogglePenToolEvent, and the
 * resulting state comes back through WhiteboardDrawingEnableEvent.
 */
using CommonComponent;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// using VRMeeting.DataServer;
using VRMeeting.Whiteboard;
using Draw3D;
using VRMeeting.PDSBigScreen;
using VRMeeting.Data;
using VRMeeting.Events;
using VRMeeting.Session;
using VRMeeting.Multiplayer;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.Whiteboard;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
// using VRMeeting.Events.PDS.UI.ContentWindow.Whiteboard;
using VRMeeting.Events.HostControl;
using CommonComponent.HandTracking;
using CommonComponent.Events.HandTracking;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Telemetry;
using VRMeeting.Events.UI;
// using VRMeeting.Events.PDS.Message;

namespace VRMeeting.PDS.UI.ContentWindow
{
	public class PDSContentWindowWhiteboardController : PDSContentWindowBaseController
	{
		private const string ClassName = "[WhiteboardContentWindowController]";

		public enum WhiteboardCommand
		{
			Others,
			ClearCanvas,
            UploadSnapshot,
            ExportImage,
            UpdateScale,
            Publish,
            UnPublish,
        }

		[SerializeField]
		private WhiteboardBoardHelper boardHelper;
		[SerializeField]
		private WhiteboardCaptureHelper captureHelper;
		[SerializeField]
		private PDSContentWindowWhiteboardDialogController dialogController;
		/// <summary>
		/// Board id taken from the window data; every whiteboard event handler compares against it,
		/// so several board windows can coexist.
		/// </summary>
		[SerializeField]
		private long uid;
		public long UID
		{
			get {
				return uid;
			}
			set {
				uid = value;
			}
		}
		public GameObject BoardObj {
			get {
				return whiteboardView.BoardObj;
			}
		}

		/// <summary>
		/// True when opened locally through Open and false when rebuilt from server data; it
		/// decides whether closing uploads a snapshot first.
		/// </summary>
		[SerializeField]
		private bool isMine;

		/// <summary>
		/// The hand from the last WhiteboardDrawingEnableEvent, reused whenever this controller
		/// asks to leave edit mode or open the option menu.
		/// </summary>
		private CommonComponent.Hand toggleEditModeHand = CommonComponent.Hand.RIGHT;
		private PDSContentWindowWhiteboardView whiteboardView;
		private PDSContentWindowWhiteboardModel whiteboardModel; 
		/// <summary>
		/// Resolved once in Awake; board lines move to snapshotLayer while a capture runs and back
		/// to drawLineLayer afterwards.
		/// </summary>
		private int snapshotLayer;
        private int drawLineLayer;
        /// <summary>
        /// Mirrors only the last WhiteboardDrawingEnableEvent for this board; the button handlers
        /// send toggle requests rather than changing it.
        /// </summary>
        private bool isEditMode = false;

		/// <summary>
		/// Used by Open: the board starts 0.8 units in front of the head and 0.15 units below it.
		/// </summary>
		[SerializeField]private const float initBoardDist = 0.8f;
		[SerializeField]private const float initBoardHeightOffset = -0.15f;

        private void Awake()
        {
            snapshotLayer = LayerMask.NameToLayer("2DBigScreen");
            drawLineLayer = LayerMask.NameToLayer("Draw3DLine");
        }

        /// <summary>
        /// The close event is raised on destruction too, so listeners are also told when the object
        /// is destroyed without going through Close.
        /// </summary>
        protected override void OnDestroy()
        {
			base.OnDestroy();
			
            CommonComponent.EventBus.TriggerEvent(new WhiteboardWindowCloseEvent(uid, this, isMine));
        }

        #region 位置
        /// <summary>
        /// Parenting to the head first makes the offset head-relative. LookAt plus the 180 degree
        /// turn points the board's forward axis away from the viewer. Unparenting keeps the world
        /// pose, and the scale is set only after that so the head's scale is not inherited. The
        /// last step drops the pitch but keeps yaw and roll, so looking up or down while opening
        /// still leaves the board upright.
        /// </summary>
        private void InitializePos(float distance, float headOffset, float scale)
		{
			var cameraHead = VRSystem.instance.HmdManager.CameraHeadObj.transform;
			transform.SetParent(cameraHead);
			transform.localPosition = new Vector3(0, headOffset, distance);
			transform.LookAt(cameraHead);
			transform.Rotate(Vector3.up, 180);
			transform.SetParent(null, true);
			transform.localScale = new Vector3(scale, scale, scale);
			transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
		}

		/// <summary>
		/// Restores the exact pose stored in the published record.
		/// </summary>
		private void InitializePos(Vector3 pos, Vector3 angle, Vector3 scale)
		{
			transform.position = pos;
			transform.eulerAngles = angle;
			transform.localScale = scale;			
		}
		#endregion

		#region Board Line Operate
		/// <summary>
		/// The line operations below only pass through to boardHelper.
		/// </summary>
		public void AddLines(List<WhiteboardLine> lineList)
		{
            boardHelper.AddLines(lineList);
		}

		public List<WhiteboardLine> GetAllLines()
		{
            var res = boardHelper.GetAllLines();
			return res;
		}

		public void SetSensitiveMode(bool isEnable)
		{
			boardHelper.SetSensitiveMode(isEnable);
        }

        public void SetDrawTool(PDSDrawTool drawTool)
		{
            boardHelper.SetDrawTool(drawTool);
        }

		public Vector3 GetProjectionPoint(Vector3 point)
		{
            var result = boardHelper.GetProjectionPoint(point);
            return result;
        }

        #endregion
        #region Override Events
        /// <summary>
        /// Every subscription here has a matching unsubscribe in OnDisable, so a disabled window
        /// ignores all of these events.
        /// </summary>
        protected override void OnEnable()
		{
            base.OnEnable();

			CommonComponent.EventBus.StartListeningEvent<PDSStartDraggingStackUiEvent>(OnPDSStartDraggingStackUiEvent);
            CommonComponent.EventBus.StartListeningEvent<PDSStopDraggingStackUiEvent>(OnPDSStopDraggingStackUiEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerStartDragContentWindowEvent>(OnVRMeetingMultiplayerStartDragContentWindowEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerEndDragContentWindowEvent>(OnVRMeetingMultiplayerEndDragContentWindowEvent);

            CommonComponent.EventBus.StartListeningEvent<WhiteboardDrawingEnableEvent>(OnWhiteboardDrawingEnableEvent);
            CommonComponent.EventBus.StartListeningEvent<WhiteboardAddLineEvent>(OnAddLineEvent);
            CommonComponent.EventBus.StartListeningEvent<WhiteboardRemoveLineEvent>(OnRemoveLineEvent);
            CommonComponent.EventBus.StartListeningEvent<WhiteboardClearCanvasEvent>(OnClearCanvasEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlBeRequestedToLockTeleportEvent>(OnHostControlBeRequestedToLockTeleportEvent);
            CommonComponent.EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            CommonComponent.EventBus.StartListeningEvent<DetectedHandTrackingEvent>(OnHandTrackingDetectedChanged);
            CommonComponent.EventBus.StartListeningEvent<PDSWhiteboardOptionMenuEnableEvent>(OnOptionMenuEnableEvent);
        }

		protected override void OnDisable()
		{
            base.OnDisable();

            CommonComponent.EventBus.StopListeningEvent<PDSStartDraggingStackUiEvent>(OnPDSStartDraggingStackUiEvent);
            CommonComponent.EventBus.StopListeningEvent<PDSStopDraggingStackUiEvent>(OnPDSStopDraggingStackUiEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerStartDragContentWindowEvent>(OnVRMeetingMultiplayerStartDragContentWindowEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerEndDragContentWindowEvent>(OnVRMeetingMultiplayerEndDragContentWindowEvent);

            CommonComponent.EventBus.StopListeningEvent<WhiteboardDrawingEnableEvent>(OnWhiteboardDrawingEnableEvent);
            CommonComponent.EventBus.StopListeningEvent<WhiteboardAddLineEvent>(OnAddLineEvent);
            CommonComponent.EventBus.StopListeningEvent<WhiteboardRemoveLineEvent>(OnRemoveLineEvent);
            CommonComponent.EventBus.StopListeningEvent<WhiteboardClearCanvasEvent>(OnClearCanvasEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlBeRequestedToLockTeleportEvent>(OnHostControlBeRequestedToLockTeleportEvent);
            CommonComponent.EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            CommonComponent.EventBus.StopListeningEvent<DetectedHandTrackingEvent>(OnHandTrackingDetectedChanged);
            CommonComponent.EventBus.StopListeningEvent<PDSWhiteboardOptionMenuEnableEvent>(OnOptionMenuEnableEvent);
        }

		/// <summary>
		/// base.Open runs first because it sets uiView, which is cast to the whiteboard view right
		/// after.
		/// </summary>
		public override void Open(object inInfo)
		{
			base.Open(inInfo);
			whiteboardView = uiView as PDSContentWindowWhiteboardView;

			var data = inInfo as WhiteboardDataPackage;
            uid = data.boardId;
			isMine = true;

			// initial scale = 1
			float scale = data == null ? 1f : data.scale;

			// 修正看板位置
			InitializePos(initBoardDist, initBoardHeightOffset, scale);

			// 資料寫入
			whiteboardModel = new PDSContentWindowWhiteboardModel(data);

			// The capture helper receives the title in lower case, while the status bar shows it
			// unchanged.
			string title = data.WhiteboardName;
			StatusBar.StatusBarView.SetTitleText(title);
			captureHelper.Initialize(uid, title.ToLower());
            boardHelper.Initialize(uid);

            // boardHelper sensitive mode (hand only)
            var isEnable = PDSSettingsUtils.GetWhiteboardHighSensitivity();
            // Sensitivity comes from the stored setting and is then kept in sync by
            // OnPDSSettingsChangedEvent.
            boardHelper.SetSensitiveMode(isEnable);

            // boardHelper setting vibrate
            var isDetectedHandTracking = HandTrackingSystem.instance.IsDetectedHandTracking;
            // Controller vibration is only enabled while hand tracking is not detected;
            // OnHandTrackingDetectedChanged keeps this current.
            boardHelper.SetEnableControllerVibrate(!isDetectedHandTracking);

            EventBus.TriggerEvent(new WhiteboardWindowOpenEvent(uid, this, isMine));
		}

		/// <summary>
		/// Edit mode is left before the close event goes out, so the pen tool is not left attached
		/// to a board that is closing.
		/// </summary>
		public override void Close()
		{
			base.Close();

			if (isEditMode)
			{
                EventBus.TriggerEvent(new PDSWhiteboardTogglePenToolEvent(uid, toggleEditModeHand));
			}

            EventBus.TriggerEvent(new WhiteboardWindowCloseEvent(uid, this, isMine));
		}

        // 從Server取得資料展示
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
			// whiteboardView is still null before the first setup, so later calls that refresh the
			// window from server data do not raise the open event again.
			bool checkedIsFirstTimeSetup = whiteboardView == null;
			
			base.SetupPublishedContentWindowData(inData);

            whiteboardView = uiView as PDSContentWindowWhiteboardView;

			// The board settings travel as JSON inside genericData.
			var data = JsonUtility.FromJson<WhiteboardDataPackage>(inData.genericData);
            uid = data.boardId;
			isMine = false;

			// 修正看板位置
			var pos = new Vector3(inData.posX, inData.posY, inData.posZ);
			var rot = new Vector3(inData.rotEulerX, inData.rotEulerY, inData.rotEulerZ);
			var scale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);
			InitializePos(pos, rot, scale);

            // 東西到114後，不允許在軟體裡調整
            var isBigScreen = data.castScreenIndex >= 0;
			whiteboardView.SetCanvasBtnRootEnable(!isBigScreen);

            // 如果白板在114，且自己是編輯模式，則推出編輯模式
            if (isEditMode & isBigScreen)
			{
				EventBus.TriggerEvent(new PDSWhiteboardTogglePenToolEvent(uid, toggleEditModeHand));
			}

            string title = data.WhiteboardName;
            StatusBar.StatusBarView.SetTitleText(title);
            captureHelper.Initialize(uid, title.ToLower());
            boardHelper.Initialize(uid);

			// Line width follows the ratio of the current size to the stored board scale; for
			// example, localScale.x 2 with data.scale 0.5 gives 4.
			var lineScale = transform.localScale.x / data.scale;
			boardHelper.SetLineWidthScale(lineScale);

            // boardHelper sensitive mode (hand only)
            var isEnable = PDSSettingsUtils.GetWhiteboardHighSensitivity();
            boardHelper.SetSensitiveMode(isEnable);

            // boardHelper setting vibrate
            var isDetectedHandTracking = HandTrackingSystem.instance.IsDetectedHandTracking;
            boardHelper.SetEnableControllerVibrate(!isDetectedHandTracking);

            // Raised only on the first setup, for the reason given where checkedIsFirstTimeSetup
            // is taken.
            if (checkedIsFirstTimeSetup)
			{
				EventBus.TriggerEvent(new WhiteboardWindowOpenEvent(uid, this, isMine));
			}
        }

        /// <summary>
        /// Only an unpublished window changes its buttons here, and the publish and cast buttons
        /// are enabled or disabled together depending on the published whiteboard limit.
        /// </summary>
        protected override void OnPDSContentWindowNumChangedEvent(PDSContentWindowNumChangedEvent inEvent)
		{
			Debug.Log("[WhiteboardContentWindowController][OnPDSContentWindowNumChangedEvent]");

			base.OnPDSContentWindowNumChangedEvent(inEvent);

			if (!IsPublished)
			{
				// note:
				// 若此白板window尚未publish, 但使用者打開此白板window, 須卡住相關白板數目上限,
				// 先判斷現在是否已經超過publish資料上限, 若是, disable更多白板publish的功能
				if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPublishedWhiteboardNumberLimit())
				{
					Debug.Log("[WhiteboardContentWindowController][OnPDSContentWindowNumChangedEvent] Published Whiteboard window number is over limit, disable PublishBtn");
					statusBar.StatusBarView.SetPublishBtnEnable(false);
                    statusBar.StatusBarView.SetCastRootBtnEnable(false);
                }
				else
				{
					Debug.Log("[WhiteboardContentWindowController][OnPDSContentWindowNumChangedEvent] Published Whiteboard window number is NOT over limit, enable PublishBtn");
					statusBar.StatusBarView.SetPublishBtnEnable(true);
                    statusBar.StatusBarView.SetCastRootBtnEnable(true);
                }
			}
		}

        protected override void OnPDSContentWindowShareToBigScreenWithIndexEvent(PDSContentWindowShareToBigScreenWithIndexEvent inEvent)
        {
            base.OnPDSContentWindowShareToBigScreenWithIndexEvent(inEvent);

            // The length check guards the array index; the state flag has to be set already, in
            // isCastingToBigScreens, before this window treats the cast as its own.
            if (gameObject.GetInstanceID() == inEvent.goId
                && isCastingToBigScreens.Length > inEvent.screenIndex
                && isCastingToBigScreens[inEvent.screenIndex])
            {
                whiteboardModel.SetCastToBigScreen(inEvent.screenIndex);

                whiteboardView.SetCanvasBtnRootEnable(false);
                whiteboardView.SetControlBarRootEnable(false);

                // 如果白板在編輯模式時被投到114, 則推出編輯模式, 並取消所有白板編輯權限
                if (isEditMode)
				{
                    EventBus.TriggerEvent(new PDSWhiteboardTogglePenToolEvent(uid, toggleEditModeHand));
                }
			}
        }

        /// <summary>
        /// Moving back to the headset restores InitialScale and a line width factor of 1; in every
        /// case the cast is cleared from the model and the canvas and control bar return.
        /// </summary>
        public override void OnClearPresenterOfScreenIndexComplete(PrenseterAndWebViewOwnerData inData, bool inNeedToMoveBackToHmd = true)
        {
            base.OnClearPresenterOfScreenIndexComplete(inData, inNeedToMoveBackToHmd);

			if (inNeedToMoveBackToHmd) {
				transform.localScale = new Vector3(whiteboardModel.InitialScale, whiteboardModel.InitialScale, whiteboardModel.InitialScale);
				boardHelper.SetLineWidthScale(1f);
			}
            whiteboardModel.SetUnCastToBigScreen();
			whiteboardView.SetCanvasBtnRootEnable(true);
			whiteboardView.SetControlBarRootEnable(true);
        }
        #endregion

        #region Override CommonComponent.Listener
        private void OnPDSStartDraggingStackUiEvent(PDSStartDraggingStackUiEvent inEvent)
        {
			// The start event is matched on parentUiObj, while the stop event below is matched on
			// uiObj.
			if((null == inEvent) || (null == inEvent.parentUiObj) || (inEvent.parentUiObj != this))
			{
				return;
			}
			boardHelper.SetBoardDragging(true);
        }

        private void OnPDSStopDraggingStackUiEvent(PDSStopDraggingStackUiEvent inEvent)
        {
			if((null == inEvent) || (null == inEvent.uiObj) || (inEvent.uiObj != this))
			{
				return;
			}
			boardHelper.SetBoardDragging(false);
        }

        private void OnVRMeetingMultiplayerStartDragContentWindowEvent(VRMeetingMultiplayerStartDragContentWindowEvent inEvent)
        {
			// Remote drags are matched by guid, so only windows that hold published data respond.
			if((null == myPublishedContentWindowData) || (inEvent.guid != myPublishedContentWindowData.guid))
			{
				return;
			}
			boardHelper.SetBoardDragging(true);
        }

        private void OnVRMeetingMultiplayerEndDragContentWindowEvent(VRMeetingMultiplayerEndDragContentWindowEvent inEvent)
        {
			if((null == myPublishedContentWindowData) || (inEvent.guid != myPublishedContentWindowData.guid))
			{
				return;
			}
			boardHelper.SetBoardDragging(false);
        }

        /// <summary>
        /// Edit mode and its hand are only ever assigned here, and both the pen button and
        /// boardHelper follow it.
        /// </summary>
        private void OnWhiteboardDrawingEnableEvent(WhiteboardDrawingEnableEvent inEvent)
        {
            if (uid != inEvent.boardId)
            {
                return;
            }

            Debug.Log(ClassName + "OnWhiteboardDrawingEnableEvent hand:" + inEvent.hand + " isEnable:" + inEvent.isEnable);

            toggleEditModeHand = inEvent.hand;
            isEditMode = inEvent.isEnable;

			whiteboardView.TogglePenToolButton(isEditMode);
			boardHelper.SetEditorModeEnable(toggleEditModeHand, isEditMode);
		}

        private void OnAddLineEvent(WhiteboardAddLineEvent inEvent)
        {
            if (inEvent.boardId != uid)
			{
				return;
			}

            // isNewLine is passed straight to boardHelper.AddLine.
            boardHelper.AddLine(inEvent.line, inEvent.isNewLine);
        }

		private void OnRemoveLineEvent(WhiteboardRemoveLineEvent inEvent)
		{
			if (inEvent.boardId != uid)
			{
				return;
			}

			boardHelper.RemoveLine(inEvent.lineId);
		}

		/// <summary>
		/// Clearing runs in two messages. The start message only raises the blocker. The end
		/// message lowers it and clears the local lines only when the server reported success.
		/// </summary>
		private void OnClearCanvasEvent(WhiteboardClearCanvasEvent inEvent)
		{
			if (inEvent.boardId != uid)
            {
                return;
            }

            // 開始刪除白板內所有線條的行為，停掉其他功能
            if(inEvent.isStart == true)
            {
                whiteboardView.SetBlockerActive(WhiteboardCommand.ClearCanvas, true);
                return;
            }

			// 已經刪除完，打開blocker，刪除客戶端記錄
            whiteboardView.SetBlockerActive(WhiteboardCommand.ClearCanvas, false);
            if(inEvent.isSucc == true)
			{
				boardHelper.ClearAllLines();
            }
		}

		private void OnHostControlBeRequestedToLockTeleportEvent(HostControlBeRequestedToLockTeleportEvent inEvent)
		{
			Debug.Log("[WhiteboardContentWindowController][OnHostControlBeRequestedToLockTeleportEvent] lock : " + inEvent.isLock);			

			// 禁止移動     
			if(inEvent.isLock && isEditMode)
			{
				// 玩家視圖, 繪圖模式自動退出
				EventBus.TriggerEvent(new PDSWhiteboardTogglePenToolEvent(uid, toggleEditModeHand));
			}
		}

		private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
		{
			if(null == inEvent)
            {
                return;
            }

            if(inEvent.settingItemId == SettingsItemId.WhiteboardSensitivity)
			{
                // For this setting id the new value is cast straight to bool.
                var isEnable = (bool)inEvent.newSettingValue;
                boardHelper.SetSensitiveMode(isEnable);
            }
		}

        private void OnHandTrackingDetectedChanged(DetectedHandTrackingEvent theEvent)
        {
			boardHelper.SetEnableControllerVibrate(!theEvent.isDetected);
        }

        private void OnOptionMenuEnableEvent(PDSWhiteboardOptionMenuEnableEvent theEvent)
        {
			whiteboardView.ToggleOptionMenuButton(theEvent.isEnable);
        }
        #endregion

        #region Btn Events
        public void OnOpenClearCanvasDialogClick()
        {
            Debug.Log(ClassName + "[OnOpenClearCanvasDialogClick]");
            string info = "ClearWhiteboardCanvasDialog";

            // Confirming the dialog sends the clear request; cancelling passes null, so it does
            // nothing here.
            dialogController.Open(info, () =>
            {
                SendClearCanvasRequest();
            }, null);
        }

        /// <summary>
        /// Close runs as a chain of steps. First it leaves edit mode. Next it uncasts every screen
        /// this window is cast to, immediately and without moving back to the headset. It
        /// unpublishes only when nothing was uncast and the window is published. A window that is
        /// not mine closes at once. A window that is mine closes only after its snapshot upload
        /// calls back, and because that callback always raises the close event, a failed upload
        /// still closes the window.
        /// </summary>
        public void OnCloseBoardBtnClick()
        {
            Debug.Log(ClassName + "[OnCloseBoardBtnClick] isEditMode:" + isEditMode + " IsPublished:" + IsPublished + " isMine:" + isMine);
			
            if (isEditMode)
            {
                EventBus.TriggerEvent(new PDSWhiteboardTogglePenToolEvent(uid, toggleEditModeHand));
            }

            // step-1: UnCast
            bool hasUnCast = false;
            if (isCastingToBigScreens != null)
            {
                for (int i = 0; i < isCastingToBigScreens.Length; i++)
                {
                    if (isCastingToBigScreens[i])
                    {
                        UnCastToScreen(i, null, null, true, false);
                        hasUnCast = true;
                    }
                }
            }

			// step-2: unpublish
			if (!hasUnCast && IsPublished)
            {
                OnUnPublishBtnClick();
            }

			// step-3: uploading snapshot
			if (!isMine)
			{
				EventBus.TriggerEvent(new PDSCloseWhiteboardWindowEvent(CommonComponent.Hand.RIGHT, gameObject, null));
			}
			else
			{
				whiteboardView.SetBlockerActive(WhiteboardCommand.UploadSnapshot, true);

                boardHelper.ChangeAllLinesLayer(snapshotLayer);

                // The upload scale is the current size relative to the size at open; for example,
                // 1.6 against an InitialScale of 0.8 gives 2.
                var scale = transform.localScale.x / whiteboardModel.InitialScale;
                captureHelper.UploadingSnapshot(scale, (isSucc, inData) =>
                {
                    Debug.Log("UploadingSnapshot isSucc:" + isSucc + " message:" + inData);
                    
                    boardHelper.ChangeAllLinesLayer(drawLineLayer);
                    whiteboardView.SetBlockerActive(WhiteboardCommand.UploadSnapshot, false);

					OnUploadingSnapshotResult(inData);

                    EventBus.TriggerEvent(new PDSCloseWhiteboardWindowEvent(CommonComponent.Hand.RIGHT, gameObject, null));
                });
			}
        }


        public void OnScaleBoardBtnClick()
        {
            // Any scale above 1 returns to ONE, while exactly 1 or smaller goes to TWO.
            if(this.transform.localScale.x > 1f)
            {                
                OnScaleBtnClick(PDSStatusBarBaseView.UiScaleRatio.ONE);
            }
            else
            {
                OnScaleBtnClick(PDSStatusBarBaseView.UiScaleRatio.TWO);
            }
        }

        /// <summary>
        /// The scale is applied locally first; SendScaleInfoToServerAndInformOthers only contacts
        /// the server when the window is published.
        /// </summary>
        public void OnScaleBtnClick(PDSStatusBarBaseView.UiScaleRatio scaleRatio)
        {
            // scale
            ScaleUiSize(scaleRatio);

            // record
            SendScaleInfoToServerAndInformOthers(this.transform.localScale);
        }

        public void OnPublishBtnClick()
        {
			// The blocker stays up until either the completion callback or the failure callback
			// lowers it.
			whiteboardView.SetBlockerActive(WhiteboardCommand.Publish, true);
            UpdateContentWindowDataToServer(OnUpdateContentWindowDataRequestComplete, OnUpdateContentWindowDataRequestFailed);
        }

        public void OnUnPublishBtnClick()
        {
            UnPublishContentWindowDataToServer();
        }

        public void OnDrawingPenBtnClick(CommonComponent.Hand hand, InputInfo info)
        {
            Debug.Log(ClassName + "[OnDrawingPenBtnClick] hand:" + hand);
            // The clicking hand is forwarded; edit mode itself only changes when
            // WhiteboardDrawingEnableEvent arrives.
            EventBus.TriggerEvent(new PDSWhiteboardTogglePenToolEvent(uid, hand));
        }

        public void OnSaveAsScreenshotBtnClick()
        {
			Debug.Log(ClassName+"[OnSaveAsScreenshotBtnClick]");
            
			whiteboardView.SetBlockerActive(WhiteboardCommand.ExportImage, true);

			// Lines move to the snapshot layer so the capture includes them, and they move back in
			// the callback whatever the result.
			boardHelper.ChangeAllLinesLayer(snapshotLayer);
			
            captureHelper.ExportingImage(
            (isSucc, inData) => 
            {
                Debug.Log("ExportingImage isSucc:" + isSucc + " message:" + inData);

				boardHelper.ChangeAllLinesLayer(drawLineLayer);
				whiteboardView.SetBlockerActive(WhiteboardCommand.ExportImage, false);
                whiteboardView.SetSavedResult(isSucc);
            });
        }

        public void OnOptionMenuBtnClick()
        {
            Debug.Log(ClassName + "[OnOptionMenuBtnClick]");
            EventBus.TriggerEvent(new PDSWhiteboardToggleOptionMenuEvent(uid, toggleEditModeHand));
        }
        #endregion

        #region WebService Function
        #region Publish Data Handling
        /// <summary>
        /// The published record is created on the first publish with the room token, owner id,
        /// owner name and content type. Later calls reuse it, refreshing genericData and the
        /// transform before each request.
        /// </summary>
        private void UpdateContentWindowDataToServer(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            if(myPublishedContentWindowData == null)
            {
                myPublishedContentWindowData = new PublishedContentWindowData();
                myPublishedContentWindowData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                myPublishedContentWindowData.ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                myPublishedContentWindowData.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                myPublishedContentWindowData.contentType = whiteboardModel.ContentType;
            }

            if (whiteboardModel == null)
            {
                Debug.LogError("[WhiteboardContentWindowController][UpdateContentWindowDataToServer] whiteboardModel is null");
            }
            else
            {
                myPublishedContentWindowData.genericData = whiteboardModel.GenericData;
            }

            RecordTransformAndUpdateToPublishedContentWindowData();

            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
            vrMeetingWebServiceHelper.UpdateContentWindowDataRequest(myPublishedContentWindowData, inCb, inErrCb, false);
        }

        /// <summary>
        /// Whatever the server returns replaces the local record when it parses, and a non-empty
        /// guid is treated as a successful publish. The other players are then told, IsPublished is
        /// set and the button switches to unpublish. If the window is already cast, the status bar
        /// enters cast mode and the line width is rescaled. The blocker is lowered on both
        /// branches.
        /// </summary>
        private void OnUpdateContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[WhiteboardContentWindowController][OnUpdateContentWindowDataRequestComplete][Enter]"+inStr);

            var data = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
            if(null != data) myPublishedContentWindowData = data;

            if (myPublishedContentWindowData != null && !string.IsNullOrEmpty(myPublishedContentWindowData.guid))
            {
				Debug.Log("[WhiteboardContentWindowController][OnUpdateContentWindowDataRequestComplete] Tell others I published window, guid : " + myPublishedContentWindowData.guid);
				VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(myPublishedContentWindowData.guid);
				IsPublished = true;

                EventBus.TriggerEvent(new PDSPublishSelfWindowEvent(myPublishedContentWindowData.guid));
                EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
                statusBar.StatusBarView.SwitchToUnPublishBtn();

                if (isCastingToBigScreens != null)
                {
                    for (int i = 0; i < isCastingToBigScreens.Length; i++)
                    {
                        if (isCastingToBigScreens[i])
                        {
                            statusBar.SetToCastToBigScreenMode();

                            var lineScale = transform.localScale.x / whiteboardModel.InitialScale;
                            boardHelper.SetLineWidthScale(lineScale);
                            break;
                        }
                    }
                }
			}
			else
			{
				Debug.LogError("[WhiteboardContentWindowController][OnUpdateContentWindowDataRequestComplete] this window has no PublishedContentWindowData, cannot publish");
			}

            whiteboardView.SetBlockerActive(WhiteboardCommand.Publish, false);
		}

        /// <summary>
        /// Only the blocker is lowered; IsPublished and the stored record are left as they were.
        /// </summary>
        private void OnUpdateContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[WhiteboardContentWindowController][OnUpdateContentWindowDataRequestFailed] Err : " + inErr);

            whiteboardView.SetBlockerActive(WhiteboardCommand.Publish, false);
        }

        /// <summary>
        /// IsPublished turns false as soon as the request is sent, and IsUnPublishing stays true
        /// until one of the two callbacks runs.
        /// </summary>
        private void UnPublishContentWindowDataToServer()
        {
            if (myPublishedContentWindowData != null && !string.IsNullOrEmpty(myPublishedContentWindowData.guid))
            {
                Debug.Log("[WhiteboardContentWindowController][UnPublishContentWindowDataToServer] try to unpublish window guid : " + myPublishedContentWindowData.guid);

                IsPublished = false;
				IsUnPublishing = true;
				whiteboardView.SetBlockerActive(WhiteboardCommand.UnPublish, true);
				
				VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
				vrMeetingWebServiceHelper.DeleteContentWindowDataRequest(myPublishedContentWindowData, OnDeleteContentWindowDataRequestComplete, OnDeleteContentWindowDataRequestFailed, true);
			}
			else
			{
				Debug.LogError("[WhiteboardContentWindowController][UnPublishContentWindowDataToServer] this window has no PublishedContentWindowData, cannot unpublish");
			}
		}

		/// <summary>
		/// The guid is used for the message and the events before the record is discarded, so the
		/// next publish builds a new record.
		/// </summary>
		private void OnDeleteContentWindowDataRequestComplete(string inStr)
		{
            Debug.Log("[WhiteboardContentWindowController][OnDeleteContentWindowDataRequestComplete] inStr : " + inStr);

            IsUnPublishing = false;

            EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(TelemetryContentCategory.Whiteboard, FileType.Whiteboard, TelemetrySharingTarget.PublicPanel));
            VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(myPublishedContentWindowData.guid, GetTimeStampInMiliSec());
            EventBus.TriggerEvent(new PDSUnPublishSelfWindowEvent(myPublishedContentWindowData.guid));
            EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
            statusBar.StatusBarView.SwitchToPublishBtn();
			myPublishedContentWindowData = null;

            whiteboardView.SetBlockerActive(WhiteboardCommand.UnPublish, false);
        }

        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {            
            Debug.LogError("[WhiteboardContentWindowController][OnDeleteContentWindowDataRequestFailed] inErr : " + inErr);

            IsUnPublishing = false;

			whiteboardView.SetBlockerActive(WhiteboardCommand.UnPublish, false);
        }

        /// <summary>
        /// Without a record nothing happens. A record without a guid marks the window unpublished
        /// and stops. Only a published window sends the scale to the server.
        /// </summary>
        private void SendScaleInfoToServerAndInformOthers(Vector3 inScale)
        {
            if (myPublishedContentWindowData != null)
            {
                if (string.IsNullOrEmpty(myPublishedContentWindowData.guid))
                {
                    IsPublished = false;
                    Debug.Log("[WhiteboardContentWindowController][SendScaleInfoToServerAndInformOthers] This content window has no GUID, means not published, no need to inform others it's re-scaled");
                    return;
                }

                if (IsPublished)
                {
                    whiteboardView.SetBlockerActive(WhiteboardCommand.UpdateScale, true);
                    UpdateContentWindowDataToServer(OnUpdateContentWindowScaleRequestComplete, OnUpdateContentWindowScaleRequestFailed);
                }
                else
                {
                    Debug.Log("[WhiteboardContentWindowController][SendScaleInfoToServerAndInformOthers] not a published window, no need to send info to server");
                }
			}
        }

		private void OnUpdateContentWindowScaleRequestComplete(string inStr)
		{
            Debug.Log("[WhiteboardContentWindowController][OnUpdateContentWindowScaleRequestComplete] try to send message to others");

            // Other players receive the scale only after the server has accepted it, and they
            // receive this window's current local scale.
            var data = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
            if (null != data) myPublishedContentWindowData = data;

            if (myPublishedContentWindowData != null && !string.IsNullOrEmpty(myPublishedContentWindowData.guid))
			{
				VRMeetingMultiplayerManager.instance.SendScaleContentWindowMessage(myPublishedContentWindowData.guid, this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
			}
			else
			{
				Debug.LogError("[WhiteboardContentWindowController][OnUpdateContentWindowScaleRequestComplete] this window has no PublishedContentWindowData, cannot publish");
			}

            whiteboardView.SetBlockerActive(WhiteboardCommand.UpdateScale, false);
        }

		private void OnUpdateContentWindowScaleRequestFailed(string inErr)
		{
            Debug.LogError("[WhiteboardContentWindowController][OnUpdateContentWindowScaleRequestFailed] Err : " + inErr);

            whiteboardView.SetBlockerActive(WhiteboardCommand.UpdateScale, false);
		}

        /// <summary>
        /// Both callbacks are invoked without a null check, so callers must pass both; a reply that
        /// cannot be parsed goes to inErrCb.
        /// </summary>
        public void UpdateDragMoveDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            UpdateContentWindowDataToServer(
            (string inStr) =>
            {
                Debug.Log("[WhiteboardContentWindowController][OnUpdateDragMoveDataRequestCompleted]");
                var data = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
                if (null == data)
                {
                    var errMessage = "parse data error, raw str : " + inStr;
                    Debug.LogError("[WhiteboardContentWindowController][OnUpdateDragMoveDataRequestFailed] Err : " + errMessage);
                    inErrCb.Invoke(errMessage);
                    return;
                }
				else
				{
					myPublishedContentWindowData = data;
					inCb.Invoke();
				}
            },
            (string inError) => 
            {
                Debug.LogError("[WhiteboardContentWindowController][OnUpdateDragMoveDataRequestFailed] Err : " + inError);
                inErrCb.Invoke(inError);
            });
        }

        /// <summary>
        /// An empty result does nothing. A parsed result raises WhiteboardUploadSnapshotEvent for
        /// this board, and the snapshot fields are only logged.
        /// </summary>
        private void OnUploadingSnapshotResult(string inData)
        {
			if(string.IsNullOrEmpty(inData)){
				return;
			}
            var data = JsonUtility.FromJson<SingleWhiteboardData>(inData);
            if (data == null)
            {
                Debug.LogError(ClassName + "OnUploadingSnapshotResult: Parse WhiteboardFullData failed");
                return;
            }
            
			Debug.Log(ClassName+"OnUploadingSnapshotResult snapshotUrl:" + data.snapshotUrl + " s3Key:" + data.s3Key);

			EventBus.TriggerEvent(new WhiteboardUploadSnapshotEvent(uid));
        }
        #endregion

        #region Send ClearCanvasRequest
        /// <summary>
        /// The start message, true and true, raises the blocker for every player before the server
        /// is asked to delete the current local lines.
        /// </summary>
        private void SendClearCanvasRequest()
        {
			// #1 send clearing start msg (start blocker)
			VRMeetingMultiplayerManager.instance.SendWhiteboardClearCanvasRequestMessage(uid, true, true);
            // #2 fetch data
            List<WhiteboardLine> lineList = boardHelper.GetAllLines();
            Debug.Log(ClassName + $"SendClearCanvasRequest lineCount: {lineList.Count}");
            // #3 deleting all lines
            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
            vrMeetingWebServiceHelper.RemoveLinesOnWhiteboardRequest(uid, lineList, OnDeleteLineRequestSucc, OnDeleteLineRequestFailed);
        }

        /// <summary>
        /// Lines that remain on the server are only logged; the end message still reports success,
        /// so every player clears the board locally.
        /// </summary>
        private void OnDeleteLineRequestSucc(string inData)
        {
            var data = JsonUtility.FromJson<WhiteboardFullData>(inData);
            if (data == null)
            {
                OnDeleteLineRequestFailed("Parse WhiteboardFullData failed");
                return;
            }

            // #4 check remaining lines
            if (data.lineData != null && data.lineData.Length > 0)
            {
                Debug.LogError(ClassName + "OnDeleteLineRequestSucc remaining lineCount: " + data.lineData.Length + "");
            }

            // #5 send message to others to delete record and remove blocker
            VRMeetingMultiplayerManager.instance.SendWhiteboardClearCanvasRequestMessage(uid, false, true);
        }

        /// <summary>
        /// The end message reports failure, so players lower the blocker but keep their lines.
        /// </summary>
        private void OnDeleteLineRequestFailed(string inError)
        {
            Debug.LogError(ClassName + "OnDeleteLineRequestFailed Error:" + inError);
            
            // #4 send message to others to remove blocker without deleting data
            VRMeetingMultiplayerManager.instance.SendWhiteboardClearCanvasRequestMessage(uid, false, false);
        }
        #endregion
        #endregion

        #region CastToScreen
        public override void UnCastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null
            , CallbackDefs.StringDelegate inErrCb = null, bool inImmediately = false, bool inNeedToMoveToHmd = true)
        {
            // Telemetry for the stop is sent after the base uncast call has been made.
            base.UnCastToScreen(inScreenIndex, inCb, inErrCb, inImmediately, inNeedToMoveToHmd);

            EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(TelemetryContentCategory.Whiteboard, FileType.Whiteboard, TelemetrySharingTarget.BigScreen));
        }

        public override bool CastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSContentWindowWhiteboardController][CastToScreen]");

            // Telemetry for the start is sent before the base call, whatever that call returns.
            EventBus.TriggerEvent(new TelemetryStartSharingContentEvent(TelemetryContentCategory.Whiteboard, FileType.Whiteboard, TelemetrySharingTarget.BigScreen));
            return base.CastToScreen(inScreenIndex, inCb, inErrCb);
        }

        /// <summary>
        /// Messages the other players first, then raises the share event, which this class also
        /// handles to mark the cast in the model and hide the board controls. After that it moves
        /// the board onto the screen slot, records the transform, starts the publish flow and
        /// disables dragging.
        /// </summary>
        public override void OnSaveMeAsPresenterToScreenIndexComplete(PrenseterAndWebViewOwnerData inData)
        {
            Debug.Log("[PDSContentWindowWhiteboardController][OnSaveMeAsPresenterToScreenIndexComplete] inData.screenIndex: " + inData.screenIndex);
            if (VRMeetingMultiplayerManager.instance && VRMeetingDataManager.instance)
            {
                VRMeetingMultiplayerManager.instance.SendCastPDSScreenWithScreenIndexMessage(inData.screenIndex, inData.isOccupiedByRoomCreator);
            }

            EventBus.TriggerEvent(new PDSContentWindowShareToBigScreenWithIndexEvent(gameObject.GetInstanceID(), inData.screenIndex));

            Transform screenTr = VRMeetingPDSBigScreenManager.instance.GetBigScreenSlotTransform(inData.screenIndex);
            if (null != screenTr)
            {
                // The scale always comes from the screen slot, even when a whiteboard pivot below
                // overrides the position and rotation.
                transform.localScale = screenTr.localScale;

                Debug.Log("[PDSContentWindowWhiteboardController][OnSaveMeAsPresenterToScreenIndexComplete] Try to get special pivot for whiteboard");
                var screenController = screenTr.GetComponent<PDSBigScreenController>();
                if (null != screenController)
                {
                    var boardPivot = screenController.GetPivotForWhiteboard();
                    if (null != boardPivot)
                    {
                        screenTr = boardPivot;
                        Debug.Log("[PDSContentWindowWhiteboardController][OnSaveMeAsPresenterToScreenIndexComplete] Got pivot for whiteboard");
                    }
                }

                transform.position = screenTr.position;
                transform.rotation = screenTr.rotation;

                statusBar.StatusBarView.ReEnableOwnerName();
                Debug.Log("[PDSContentWindowWhiteboardController][OnSaveMeAsPresenterToScreenIndexComplete] Set UI transform to big screen");
            }
            else
            {
                Debug.LogError("[PDSContentWindowWhiteboardController][OnSaveMeAsPresenterToScreenIndexComplete] unable to find big screen of index : " + inData.screenIndex);
            }

            // The transform is recorded whether or not the screen slot was found.
            RecordTransformAndUpdateToPublishedContentWindowData();

            // 架計時器, 判斷是否已超過時間
            statusBar.OnPublishBtnClick();
            statusBar.StatusBarView.OnPublishBtnClick();

            // 禁拖曳
            statusBar.SetEnableDrag(false);

            // 使用教學
            statusBar.ShowOpenTutorialCardBtn(false);
        }
        #endregion
    }
}
