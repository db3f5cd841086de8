/*
 * Runs a desktop content window: one of the local machine's monitors supplied by
 * PDSVirtualDesktopManager, a remote device's screen shared through RemoteDesktopManager, or a
 * window published by someone else that only receives images. Open starts the local path
 * (InitVirtualDesktop) or the remote path (InitRemoteDesktop). SetupPublishedContentWindowData
 * handles published data by decoding its genericData JSON back into a VirtualDesktopDataPackage
 * and choosing viewer, owner or unknown handling. The owner sends frames through imageCapture,
 * viewers receive them through imageRenderer, and SetImageFromServer copies the received texture
 * into rawImage every frame. Every close path ends in CloseImp, which tears down casting, calls
 * and streams, then waits for pending unpublish work before raising the close event.
 */
namespace VRMeeting.PDS.UI.ContentWindow
{
    using Events;
    using Events.PDS.UI;
    using Events.PDS.UI.ContentWindow;
    using Events.RoomSubregion;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using CommonComponent;
    using Data;
    using Telemetry;
    using VRMeeting.RemoteDesktop;
    using SyncImage;
    // using PDS.UI.ControllerAux;
    using PDS.UI.Panel;
    // using UnityCommon;
    using VRMeeting.Events.TelemetryEvents;
    // using LccModel;
    // using Avatar2;
    // using temp;
    using VRMeeting.Events.UI;
    using VRMeeting.Events.VirtualDesktop;
    using VRMeeting.Multiplayer;
    using static VrMeetingWebServiceHelper;

    public class PDSContentWindowVirtualDesktopMenuController : PDSContentWindowBaseController
    {
        /// <summary>
        /// Stays -1 until InitVirtualDesktop or the owner coroutine assigns a monitor. Remote
        /// desktop windows never assign it.
        /// </summary>
        private int monitorId = -1;
        /// <summary>
        /// Comes straight from the manager for the local monitor and is shown in rawImage without
        /// copying.
        /// </summary>
        private RenderTexture renderTexture;
        public RawImage rawImage;
        public AspectRatioFitter aspectRatioFitter;
        public TMPro.TextMeshProUGUI panelText;
        public VirtualDesktopMouseControl virtualDesktopMouseControl;
        public VirtualDesktopKeyboardControl virtualDesktopKeyboardControl;

        public MeshFilter meshFilter;

        [SerializeField]
        private SyncImageCapture imageCapture;

        [SerializeField]
        private SyncImageRenderTexture imageRenderTexture;

        [SerializeField]
        private SyncImageRenderer imageRenderer;

        [SerializeField]
        private GameObject remoteDesktopDisconnectDialog;

        [SerializeField]
        private GameObject numberLimitWarningMsgGo;

        [SerializeField]
        private TMPro.TextMeshProUGUI numberLimitWarningMsg;

        /// <summary>
        /// Created only in Open and in the owner coroutine. A window built solely from published
        /// data has none, so UpdateContentWindowData only logs an error for it.
        /// </summary>
        private PDSContentWindowVirtualDesktopMenuModel contentWindowModel;
        /// <summary>
        /// Set from Open's argument, decoded from published genericData, or rebuilt by the owner
        /// coroutine. It is null when Open received some other type.
        /// </summary>
        private VirtualDesktopDataPackage virtualDesktopData;

        /// <summary>
        /// Keeps the SetImageFromServer loop running. OnApplicationPause and OnDestroy also check
        /// it before stopping reception.
        /// </summary>
        private bool isReceivingImage;
        /// <summary>
        /// Starts true. It becomes false for unknown Open data, for windows owned by another user,
        /// and for published windows whose monitor is not tied to this object. It decides whether
        /// OnDestroy runs the full CloseImp or only stops receiving, and whether CloseImp removes
        /// the event listeners.
        /// </summary>
        private bool isSelfPublishedContentWindow = true;

        [SerializeField]
        private PDSContentWindowConCallController conCallController;

        /// <summary>
        /// Chooses Agora encode/decode when true and the gRPC JPEG sender/receiver when false.
        /// Windows opened locally force it to true; viewers take it from the published data.
        /// </summary>
        public bool UseAgora;

        /// <summary>
        /// Copied from the package in Open or from published data. It selects remote desktop
        /// teardown in CloseImp and region-based audio muting while receiving.
        /// </summary>
        private bool isUseRemoteDesktop;

        #region Api services
        /// <summary>
        /// Unix epoch in UTC, used by GetTimeStampInMiliSec.
        /// </summary>
        private readonly System.DateTime timeOf1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

        /// <summary>
        /// Last focus value seen. It starts false, so an initial false report is treated as no
        /// change.
        /// </summary>
        private bool preIsFocus;

        public GameObject pdsVirtualDesktopManager;
        /// <summary>
        /// Kept so a second close stops the earlier wait before starting a new one, leaving a
        /// single pending close event.
        /// </summary>
        private Coroutine waitUnCastingUnPublishingThenCloseCoroutine;
        /// <summary>
        /// A non-null handle means the owner-open coroutine is already running, and
        /// InitOpenWhenIsOwner will not start another.
        /// </summary>
        private Coroutine checkDesktopIsInitializedAndOpenItInPersonalOfficeCoroutine;
        /// <summary>
        /// StartSendImage can run many times, but the focus callback must be registered only once.
        /// </summary>
        private bool isRegisterFocusChanged;

        public int MonitorId
        {
            get { return this.monitorId; }
        }
        public PDSContentWindowVirtualDesktopMenuModel ContentWindowModel
        {
            get => contentWindowModel;
        }

        /// <summary>
        /// Tears everything down in a fixed order: big-screen casts, then the conference call or
        /// webcam, then publish state and listeners. isUserDelete is passed on to
        /// ClosePrivateWindow as isDeleteData, so OnDestroy's call with false closes the window
        /// without sending the delete message or the server delete request.
        /// </summary>
        public void CloseImp(bool isUserDelete = true)
        {
            // Each screen this window is cast to is un-cast immediately, without moving the window
            // back to the headset.
            if (this.isCastingToBigScreens != null)
            {
                for (int i = 0; i < this.isCastingToBigScreens.Length; i++)
                {
                    if (true == this.isCastingToBigScreens[i])
                    {
                        this.UnCastToScreen(i, null, null, true, false);
                    }
                }
            }

            // Mirrors the setup in InitVirtualDesktop: leave the call if the data marks a
            // conference call, otherwise detach the virtual webcam.
            if (this.virtualDesktopData != null)
            {
                if (this.virtualDesktopData.isConferenceCall)
                {
                    this.conCallController.LeaveConferenceCall();
                }
                else
                {
                    this.conCallController.DetachVirtualWebcam();
                }
            }

            // Taken when there is no manager or the manager does not map monitorId to this
            // GameObject. This branch returns early, so the published-stream shutdown, the
            // IsPublished reset and the monitor-private reset below do not run for it.
            if (IsPublishWindowUnknown())
            {
                this.ClosePrivateWindow(null, isUserDelete);
                if (isSelfPublishedContentWindow)
                {
                    EventBus.StopListeningEvent<CloseRemoteDesktopContentWindowEvent>(OnRemoteDesktopContentWindowClose);
                    EventBus.StopListeningEvent<CloseVirtualDesktopContentWindowEvent>(OnVirtualDesktopContentWindowClose);
                    EventBus.StopListeningEvent<PDSSwitchToConCallWindowEvent>(this.OnSwitchToConCallWindow);
                }
                // Remote desktop sharing is stopped here: tell the device to stop sharing, leave
                // the control channel, then stop the incoming stream.
                if (isUseRemoteDesktop)
                {
                    RemoteDesktopManager.instance.SendStopShareToDevice(virtualDesktopData.rdData.rdId, virtualDesktopData.rdData.screenId);
                    RemoteDesktopManager.instance.LeaveControlChannel(virtualDesktopData.rdData.rdId, virtualDesktopData.rdData.screenId);
                    this.StopReceivingImage();
                }
                return;
            }

            // A published window may be sending (owner) or receiving (viewer), so both are stopped
            // before the unshare telemetry is raised.
            if (this.IsPublished)
            {
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnCloseBtnPressUp][IsPublished] close it guid: " + this.myPublishedContentWindowData.guid);
                this.StopSendImage();
                this.StopReceivingImage();

                // unshare telemetry
                EventBus.TriggerEvent<TelemetryStopSharingContentEvent>(
                   new TelemetryStopSharingContentEvent(
                       TelemetryContentCategory.VirtualDesktop,
                       FileType.VirtualDesktop,
                       TelemetrySharingTarget.PublicPanel));
            }

            // For a window this client opened, the monitor is released from private use and the
            // package is passed on, so the close event below carries it.
            if (isSelfPublishedContentWindow)
            {
                PDSVirtualDesktopManager.instance.SetPrivateWindow(monitorId, false);
                this.ClosePrivateWindow(this.virtualDesktopData, isUserDelete);
                EventBus.StopListeningEvent<CloseRemoteDesktopContentWindowEvent>(OnRemoteDesktopContentWindowClose);
                EventBus.StopListeningEvent<CloseVirtualDesktopContentWindowEvent>(OnVirtualDesktopContentWindowClose);
                EventBus.StopListeningEvent<PDSSwitchToConCallWindowEvent>(this.OnSwitchToConCallWindow);
            }
            this.IsPublished = false;
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnCloseBtnPressUp][Leave]");
        }

        /// <summary>
        /// Compares this GameObject's instance id with the one the manager records for monitorId.
        /// For example, if the manager holds 1234 for monitor 0 but this object's id is 5678, the
        /// window counts as unknown. A missing manager also counts as unknown.
        /// </summary>
        private bool IsPublishWindowUnknown()
        {
            bool isUnKnownWindow = false;

            if (PDSVirtualDesktopManager.instance == null)
            {
                isUnKnownWindow = true;
            }
            else
            {
                var tempInstancehId = this.gameObject.GetInstanceID();
                var nowInstanchId = PDSVirtualDesktopManager.instance.GetMonitorInstanceIdByMonitorId(monitorId);
                if (tempInstancehId != nowInstanchId)
                {
                    isUnKnownWindow = true;
                }
            }

            return isUnKnownWindow;
        }

        /// <summary>
        /// When the window is published and deletion is requested, other clients get a delete
        /// message with a millisecond timestamp and the server gets a delete request.
        /// IsUnPublishing is set true until either callback clears it. The close event is always
        /// deferred to WaitUnCastingUnPublishingThenClose, and any earlier wait is stopped first.
        /// </summary>
        private void ClosePrivateWindow(object inOtherInfo, bool isDeleteData = true)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][ClosePrivateWindow][Enter]" + " IsPublished : " + this.IsPublished + ", isDeleteData:" + isDeleteData);

            // Notify Close Contentwindow To All Client
            if (this.IsPublished && isDeleteData)
            {
                VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(this.MyPublishedContentWindowData.guid, GetTimeStampInMiliSec());
                this.IsUnPublishing = true;
                VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
                vrMeetingWebServiceHelper.DeleteContentWindowDataRequest(this.MyPublishedContentWindowData, this.OnDeleteContentWindowDataRequestComplete, this.OnDeleteContentWindowDataRequestFailed);
            }

            if (this.waitUnCastingUnPublishingThenCloseCoroutine != null)
            {
                StopCoroutine(this.waitUnCastingUnPublishingThenCloseCoroutine);
                this.waitUnCastingUnPublishingThenCloseCoroutine = null;
            }
            this.waitUnCastingUnPublishingThenCloseCoroutine = StartCoroutine(this.WaitUnCastingUnPublishingThenClose(inOtherInfo));
        }

        /// <summary>
        /// Polls every frame, on unscaled time so timeScale changes do not stretch the limit, until
        /// both IsUncasting and IsUnPublishing are false, or 5 seconds pass. If the server delete
        /// never answers, the close event still fires after about 5 seconds.
        /// </summary>
        private IEnumerator WaitUnCastingUnPublishingThenClose(object inOtherInfo)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][WaitUnCastingUnPublishingThenClose]");

            float tempTimer = 0.0f;
            while (tempTimer < 5.0f)
            {
                if (false == this.IsUncasting)
                {
                    if (false == this.IsUnPublishing)
                    {
                        break;
                    }
                }

                tempTimer += Time.unscaledDeltaTime;
                yield return null;
            }

            // One more frame passes before the close event fires, even when both flags were
            // already clear.
            yield return null;

            // The package is attached to the close event only when the caller passed non-null
            // info. The unknown-window path in CloseImp passes null.
            if (inOtherInfo != null)
            {
                EventBus.TriggerEvent(new PDSCloseVirtualDesktopWindowEvent(CommonComponent.Hand.RIGHT, this.gameObject, this.virtualDesktopData));
            }
            else
            {
                EventBus.TriggerEvent(new PDSCloseVirtualDesktopWindowEvent(CommonComponent.Hand.RIGHT, this.gameObject));
            }
        }

        /// <summary>
        /// Success and failure both clear IsUnPublishing. Either way the close wait can finish
        /// early instead of running the full 5 seconds.
        /// </summary>
        private void OnDeleteContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnDeleteContentWindowDataRequestComplete]");
            this.IsUnPublishing = false;
        }

        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSContentWindowVirtualDesktopMenuController][OnDeleteContentWindowDataRequestFailed] Err : " + inErr);
            this.IsUnPublishing = false;
        }

        /// <summary>
        /// Self-opened windows hide and unpublish their monitor in the manager, then run
        /// CloseImp(false), so server data is kept. Viewer windows only stop their incoming stream.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (isSelfPublishedContentWindow == true)
            {
                if (PDSVirtualDesktopManager.instance != null)
                {
                    PDSVirtualDesktopManager.instance.UnDisplayMonitor(this.monitorId);
                    PDSVirtualDesktopManager.instance.SetMonitorPublish(this.monitorId, false);
                }
                CloseImp(false);
            }
            else
            {
                if (this.isReceivingImage)
                {
                    this.StopReceivingImage();
                }
            }
        }
        #endregion

        #region Init
        /// <summary>
        /// If inInfo is not a VirtualDesktopDataPackage, the window shows a placeholder title,
        /// stops counting as self-published, and returns before a model is created.
        /// </summary>
        public override void Open(object inInfo)
        {
            base.Open(inInfo);
            this.virtualDesktopData = inInfo as VirtualDesktopDataPackage;
            if (this.virtualDesktopData == null)
            {
                this.panelText.text = "UnKnownVirtualDesktop";
                this.isSelfPublishedContentWindow = false;
                Debug.LogError("[PDSContentWindowVirtualDesktopMenuController][Open] virtualDesktopData is null");
                return;
            }

            if (this.contentWindowModel == null)
            {
                this.contentWindowModel = new PDSContentWindowVirtualDesktopMenuModel();
            }
            this.isUseRemoteDesktop = this.virtualDesktopData.isRemoteDesktop;
            // Locally opened windows always stream through Agora, whatever the field held before.
            this.UseAgora = true;
            if (this.virtualDesktopData.isRemoteDesktop)
            {
                this.InitRemoteDesktop();
            }
            else
            {
                this.InitVirtualDesktop();
            }
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][Open][Leave]");
        }

        /// <summary>
        /// Subscribes to the remote close event, then asks the device to start sharing with the pin
        /// code. On success the reply's screen size sets the aspect ratio (1920x1080 gives about
        /// 1.78), reception starts on the RDC channel with engine encryption, and the control
        /// channel is joined. Mouse control is switched to remote mode only if the join succeeds.
        /// If the controlling user leaves, the channel is left, reception stops and the disconnect
        /// dialog appears. A pin error is only logged.
        /// </summary>
        private void InitRemoteDesktop()
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][InitRemoteDesktop] isRemoteDesktop " +
              SyncRTMUtils.GetHideString(virtualDesktopData.rdData.rdId));
            EventBus.StartListeningEvent<CloseRemoteDesktopContentWindowEvent>(OnRemoteDesktopContentWindowClose);

            // start remote desktop
            RemoteDesktopManager.instance.SendStartShareToDevice(
               virtualDesktopData.rdData.rdId,
               virtualDesktopData.rdData.screenId,
               virtualDesktopData.rdData.pinCode,
               (msg) =>
               {
                   // share device successfully, prepare to do image sync
                   Debug.Log("[PDSContentWindowVirtualDesktopMenuController][SendStartShareToDevice] receive callback");
                   // Both sizes are cast to float so the ratio keeps its fraction.
                   aspectRatioFitter.aspectRatio = (float)(msg.ScreenWidth) / (float)(msg.ScreenHeight);

                   string rdRoomId = RemoteDesktopManager.instance.GetRDCChannelName();
                   StartReceivingImage(msg.ScreenWidth,
                                       msg.ScreenHeight, rdRoomId, "", true);

                   // join control channel
                   RemoteDesktopManager.instance.JoinControlChannel((isSuccess, errCode) =>
                   {
                       Debug.Log("[PDSContentWindowVirtualDesktopMenuController][JoinControlChannel] " + isSuccess + ", " + errCode);
                       if (isSuccess)
                       {
                           virtualDesktopMouseControl.SetUseRemoteDesktop(true);
                           virtualDesktopMouseControl.CalculateUVOffset();
                           virtualDesktopMouseControl.enabled = true;
                       }
                   }, (exitUserId) =>
                   {
                       Debug.Log("[PDSContentWindowVirtualDesktopMenuController][JoinControlChannel] exited " + SyncRTMUtils.GetHideString(exitUserId));
                       // control user exited channel, stop share and clean things
                       RemoteDesktopManager.instance.LeaveControlChannel(virtualDesktopData.rdData.rdId, virtualDesktopData.rdData.screenId);

                       StopReceivingImage();

                       ShowRemoteDeviceDisconnectDialog();
                   });
               },
               (msg) =>
               {
                   Debug.Log("[PDSContentWindowVirtualDesktopMenuController][SendStartShareToDevice] PinCodeErrorMessage receive callback");
               });

            // consume the pin code
            virtualDesktopData.rdData.pinCode = "";
            // The pin was cleared just above, so the JSON stored as generic data here carries an
            // empty pin code.
            contentWindowModel.UpdateContentWindowData(this);
            contentWindowModel.SetGenericData(JsonUtility.ToJson(virtualDesktopData));
            // Remote windows force-disable the call controller instead of joining a call or
            // attaching a webcam as local windows do.
            conCallController.ForceDisable();
        }

        /// <summary>
        /// Sets up one local monitor. The mouse control is given the monitor id, and the title is
        /// the user's name followed by the localized text formatted with the monitor id. The
        /// monitor is registered as private and bound to this GameObject before it is displayed and
        /// its render texture is shown. The model then stores the package as JSON, and a conference
        /// call or webcam is started depending on isConferenceCall.
        /// </summary>
        private void InitVirtualDesktop()
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][InitVirtualDesktop] isRemoteDesktop");
            EventBus.StartListeningEvent<CloseVirtualDesktopContentWindowEvent>(OnVirtualDesktopContentWindowClose);

            this.monitorId = virtualDesktopData.monitorId;
            this.virtualDesktopMouseControl.monitorId = this.monitorId;
            string ownerName = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_Title_Desktop");
            this.panelText.text = VRMeetingDataManager.instance.UsersData.Me.Profile.Name + String.Format(ownerName, this.monitorId);

            PDSVirtualDesktopManager.instance.SetPrivateWindow(this.monitorId, true);
            PDSVirtualDesktopManager.instance.SetContentWindowObj(this.monitorId, this.gameObject);
            PDSVirtualDesktopManager.instance.DisplayMonitor(this.monitorId);
            this.renderTexture = PDSVirtualDesktopManager.instance.GetSelfMonitorRenderTexture(this.monitorId);
            this.rawImage.texture = this.renderTexture;
            // The float cast keeps the division from truncating if the sizes are integers. For
            // example, 2560 by 1440 gives about 1.78 rather than 1.
            this.aspectRatioFitter.aspectRatio = (float)PDSVirtualDesktopManager.instance.GetMonitorWidth(this.monitorId) / PDSVirtualDesktopManager.instance.GetMonitorHeight(this.monitorId);
            this.virtualDesktopMouseControl.SetUseRemoteDesktop(false);
            // For conference call window
            EventBus.StartListeningEvent<PDSSwitchToConCallWindowEvent>(this.OnSwitchToConCallWindow);

            this.contentWindowModel.UpdateContentWindowData(this);
            this.contentWindowModel.SetGenericData(JsonUtility.ToJson(this.virtualDesktopData));
            if (this.virtualDesktopData.isConferenceCall)
            {
                this.conCallController.JoinConferenceCall();
            }
            else
            {
                this.conCallController.AttachVirtualWebcam();
            }
        }

        /// <summary>
        /// Reflects the last Open or published data, not the live connection state.
        /// </summary>
        public bool IsRemoteDesktop()
        {
            return this.isUseRemoteDesktop;
        }

        /// <summary>
        /// Expects virtualDesktopData to be set. It returns the remote desktop part of the package
        /// as held now, with the pin already cleared if InitRemoteDesktop ran.
        /// </summary>
        public RemoteDesktopManager.RemoteDesktopData GetRDData()
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][GetRDData] " +
                $"rdData: {virtualDesktopData.rdData}");
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][GetRDData] hostUserId: " + virtualDesktopData.rdData.hostUserId);
            return virtualDesktopData.rdData;
        }
        #endregion

        #region Api about published content window
        /// <summary>
        /// Does nothing when a package is already held or the OS string lacks "Windows". If no
        /// PDSVirtualDesktopManager exists, one is created from the pdsVirtualDesktopManager
        /// prefab. The owner-open coroutine is started at most once.
        /// </summary>
        private void InitOpenWhenIsOwner(int nowMonitorId)
        {
            if (this.virtualDesktopData != null)
            {
                Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][InitOpenWhenIsOwner] {nowMonitorId} -- virtualDesktopData is not null return");
                return;
            }

            if (!SystemInfo.operatingSystem.Contains("Windows"))
            {
                Debug.LogWarning($"[PDSContentWindowVirtualDesktopMenuController][InitOpenWhenIsOwner] {nowMonitorId} -- platform is not Windows return");
                return;
            }

            if (PDSVirtualDesktopManager.instance == null)
            {
                Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][InitOpenWhenIsOwner] Instantiate -- pdsVirtualDesktopManager");
                //pdsVirtualDesktopManager not exist in scene, need to instantiate
                GameObject.Instantiate(pdsVirtualDesktopManager);
            }

            if (this.checkDesktopIsInitializedAndOpenItInPersonalOfficeCoroutine == null)
            {
                this.checkDesktopIsInitializedAndOpenItInPersonalOfficeCoroutine = StartCoroutine(CoroutineCheckDesktopIsInitializedAndOpenItInPersonalOffice(nowMonitorId));
            }
            else
            {
                Debug.LogWarning($"[PDSContentWindowVirtualDesktopMenuController][InitOpenWhenIsOwner] {nowMonitorId} -- coroutine is existed, return");
            }
        }

        /// <summary>
        /// Checks once a second until a manager exists and reports at least one monitor, and gives
        /// up if the window was destroyed meanwhile. The window is then marked self-published and
        /// published. If the requested monitor is unavailable, the first available index is used
        /// instead: asking for 2 with only 0 free opens 0. With none free it destroys this
        /// component and stops.
        /// </summary>
        private IEnumerator CoroutineCheckDesktopIsInitializedAndOpenItInPersonalOffice(int nowMonitorId)
        {
            while (PDSVirtualDesktopManager.instance == null || PDSVirtualDesktopManager.instance.GetMonitorsCount() == 0)
            {
                Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][CoroutineCheckDesktopIsInitializedAndOpenItInPersonalOffice] {nowMonitorId} -- wait initialize..");
                yield return new WaitForSeconds(1f);
            }

            if (this.IsDestroyed)
            {
                Debug.LogWarning($"[PDSContentWindowVirtualDesktopMenuController][CoroutineCheckDesktopIsInitializedAndOpenItInPersonalOffice] {nowMonitorId} -- already IsDestroyed");
                yield break;
            }

            this.isSelfPublishedContentWindow = true;
            IsPublished = true;

            this.UseAgora = true;
            this.statusBar.StatusBarView.SwitchToUnPublishBtn();

            bool isMonitorAvailable = PDSVirtualDesktopManager.instance.isMonitorAvailable(nowMonitorId);
            if (!isMonitorAvailable)
            {
                int monitorCounts = PDSVirtualDesktopManager.instance.GetMonitorsCount();
                for (int i = 0; i < monitorCounts; ++i)
                {
                    if (PDSVirtualDesktopManager.instance.isMonitorAvailable(i))
                    {
                        nowMonitorId = i;
                        Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][CoroutineCheckDesktopIsInitializedAndOpenItInPersonalOffice] get available monitor id: {nowMonitorId}");
                        isMonitorAvailable = true;
                        break;
                    }
                }
            }

            if (!isMonitorAvailable)
            {
                Debug.LogError($"[PDSContentWindowVirtualDesktopMenuController][CoroutineCheckDesktopIsInitializedAndOpenItInPersonalOffice] isMonitorAvailable still false, destroy self");
                Destroy(this);
                yield break;
            }
            Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][CoroutineCheckDesktopIsInitializedAndOpenItInPersonalOffice] {nowMonitorId} start open desktop..");
            this.monitorId = nowMonitorId;
            this.virtualDesktopMouseControl.monitorId = this.monitorId;
            string ownerName = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_Title_Desktop");
            this.panelText.text = VRMeetingDataManager.instance.UsersData.Me.Profile.Name + String.Format(ownerName, this.monitorId);

            // Unlike InitVirtualDesktop, the monitor is marked published rather than private,
            // because this path reopens a window that was already published.
            PDSVirtualDesktopManager.instance.SetMonitorPublish(this.monitorId, true);
            PDSVirtualDesktopManager.instance.SetContentWindowObj(this.monitorId, this.gameObject);
            PDSVirtualDesktopManager.instance.DisplayMonitor(this.monitorId);
            this.renderTexture = PDSVirtualDesktopManager.instance.GetSelfMonitorRenderTexture(this.monitorId);
            this.rawImage.texture = this.renderTexture;
            this.aspectRatioFitter.aspectRatio = (float)PDSVirtualDesktopManager.instance.GetMonitorWidth(this.monitorId) / PDSVirtualDesktopManager.instance.GetMonitorHeight(this.monitorId);

            EventBus.StartListeningEvent<CloseVirtualDesktopContentWindowEvent>(OnVirtualDesktopContentWindowClose);
            EventBus.StartListeningEvent<PDSSwitchToConCallWindowEvent>(this.OnSwitchToConCallWindow);
            if (this.contentWindowModel == null)
            {
                this.contentWindowModel = new PDSContentWindowVirtualDesktopMenuModel();
            }

            // A new package is built from the chosen monitor id, serialized as generic data, then
            // sent to the server through the status bar, which only happens because IsPublished
            // was set above.
            this.virtualDesktopData = new VirtualDesktopDataPackage(0, 0, this.monitorId);
            this.contentWindowModel.UpdateContentWindowData(this);
            this.contentWindowModel.SetGenericData(JsonUtility.ToJson(this.virtualDesktopData));
            this.UpdateAgoraToServer();
        }

        /// <summary>
        /// The order matters. The private-window limit sets the unpublish button first, then
        /// CheckPublishWpVdNumberLimit sets the publish and cast buttons, then owner buttons and
        /// the big-screen menu are set. A window currently cast to a big screen finally has
        /// publish, unpublish and both scale buttons disabled, overriding the earlier settings.
        /// </summary>
        protected override void OnPDSContentWindowNumChangedEvent(PDSContentWindowNumChangedEvent inEvent)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnPDSContentWindowNumChangedEvent][Enter]");
            base.OnPDSContentWindowNumChangedEvent(inEvent);

            if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPrivateVirtualDesktopNumberLimit())
            {
                this.ShowNumberLimitWarningMsg(true);
                this.statusBar.StatusBarView.SetUnPublishBtnEnable(false);
            }
            else
            {
                this.ShowNumberLimitWarningMsg(false);
                this.statusBar.StatusBarView.SetUnPublishBtnEnable(true);
            }

            CheckPublishWpVdNumberLimit();

            this.SetupOwnerButtons();
            this.statusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();

            if (this.GetCastingToBigScreenIndice().Count > 0)
            {
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnPDSContentWindowNumChangedEvent] This is a window cast as big screen, need to disable scale and publish buttons");
                this.statusBar.StatusBarView.SetPublishBtnEnable(false);
                this.statusBar.StatusBarView.SetUnPublishBtnEnable(false);
                this.statusBar.StatusBarView.SetOpenScaleMenuBtnEnable(false);
                this.statusBar.StatusBarView.SetCloseScaleMenuBtnEnable(false);
            }

            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnPDSContentWindowNumChangedEvent][Leave]");
        }

        /// <summary>
        /// When the published count is over the limit, publishing is disabled and the cast root
        /// stays enabled only for a window that is already published. An unpublished window at the
        /// limit can then neither publish nor cast. Under the limit, both are enabled.
        /// </summary>
        public void CheckPublishWpVdNumberLimit()
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][CheckPublishWpVdNumberLimit][Enter]");
            if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPublishedWpVdNumberLimit())
            {
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController][CheckPublishWpVdNumberLimit] IsOverPublishedWpVdNumberLimit : true");
                this.ShowNumberLimitWarningMsg(true);

                this.statusBar.StatusBarView.SetPublishBtnEnable(false);
                this.statusBar.StatusBarView.SetCastRootBtnEnable(this.IsPublished);
            }
            else
            {
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController][CheckPublishWpVdNumberLimit] IsOverPublishedWpVdNumberLimit : false");
                this.ShowNumberLimitWarningMsg(false);

                this.statusBar.StatusBarView.SetPublishBtnEnable(true);
                this.statusBar.StatusBarView.SetCastRootBtnEnable(true);
            }
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][CheckPublishWpVdNumberLimit][Leave]");
        }

        /// <summary>
        /// Only updates the manager's flag for this window's monitor.
        /// </summary>
        public void SetMonitorPublished(bool isPublished)
        {
            PDSVirtualDesktopManager.instance.SetMonitorPublish(monitorId, isPublished);
        }

        #endregion

        #region Image Sync Related
        /// <summary>
        /// The Agora path sets engine encryption only for remote desktop streams and listens for
        /// subregion changes. For remote streams it mutes audio unless the user and panel share a
        /// region. The gRPC path polls a JPEG texture once a second at the given size. Both then
        /// pass room and token to the renderer, set isReceivingImage, and start the coroutine that
        /// copies frames into rawImage.
        /// </summary>
        public void StartReceivingImage(int width, int height, string roomId, string token, bool isRemoteDesktop = false)
        {
            if (this.UseAgora)
            {
                AgoraDecodeReceiver receiver = this.imageRenderer.GetComponent<AgoraDecodeReceiver>();
                receiver.SetUseEngineEncryption(isRemoteDesktop);
                this.imageRenderer.ResetDecoder(receiver);

                EventBus.StartListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController][StartReceivingImage] use AgoraDecodeReceiver");
                if (this.isUseRemoteDesktop)
                {
                    bool recover = IsUserAndPanelInSameRegion();
                    Debug.Log("[PDSContentWindowVirtualDesktopMenuController][StartReceivingImage] " +
                      string.Format("isRemoteDesktop isSameRegion:{0}", recover));
                    receiver.MuteRemoteAudioStream(!recover);
                }
            }
            else
            {
                GrpcJpgReceiver receiver = this.imageRenderer.GetComponent<GrpcJpgReceiver>();
                receiver.SetGetTextureTime(1.0f);
                receiver.SetTextureSize(width, height);
                this.imageRenderer.ResetDecoder(receiver);
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController][StartReceivingImage] use GrpcJpgReceiver");
            }
            this.imageRenderer.roomId = roomId;
            this.imageRenderer.token = token;
            this.imageRenderer.StartGetTexture(roomId, token);
            this.isReceivingImage = true;
            StartCoroutine(SetImageFromServer());
        }

        /// <summary>
        /// Setting isReceivingImage false ends the SetImageFromServer loop on its next frame. The
        /// subregion listener is removed as well, so later region changes no longer touch audio.
        /// </summary>
        public void StopReceivingImage()
        {
            this.imageRenderer.StopGetTexture();
            this.isReceivingImage = false;

            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][StopReceivingImage] StopListeningEvent");
            EventBus.StopListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);
        }

        /// <summary>
        /// Acts only while a remote desktop stream is being received. It uses the region id from
        /// the event rather than the stored current region, which may not be updated yet.
        /// </summary>
        private void OnLocalPlayerEnterSubregion(EnterSubregionEvent theEvent)
        {
            if (!this.isReceivingImage)
            {
                return;
            }
            if (!this.isUseRemoteDesktop)
            {
                return;
            }
            AgoraDecodeReceiver receiver = this.imageRenderer.GetComponent<AgoraDecodeReceiver>();
            bool recover = IsUserAndPanelInSameRegion(theEvent.regionId);
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][IsUserAndPanelInSameRegion] " +
              string.Format("isSameRegion:{0}", recover));
            receiver.MuteRemoteAudioStream(!recover);
        }

        /// <summary>
        /// The panel's region comes from its world position, and any exception returns true so
        /// audio stays unmuted. An empty argument means the local user's current region. For
        /// example, user in "A" and panel in "B" gives false, and the caller mutes remote audio.
        /// </summary>
        private bool IsUserAndPanelInSameRegion(string userInWhichRegion = "")
        {
            string panelInWhichRegion = string.Empty;
            try
            {
                panelInWhichRegion = VRMeetingSubregionManager.instance.GetSubregionIdForPoint(this.transform.position);
            }
            catch (Exception e)
            {
                Debug.LogError($"[PDSContentWindowVirtualDesktopMenuController][IsUserAndPanelInSameRegion] GetSubregionIdForPoint error: {e}, return true");
                return true;
            }

            // if region is empty, use the current user region
            if (string.IsNullOrEmpty(userInWhichRegion))
            {
                userInWhichRegion = VRMeetingUserSubregionManager.instance.CurrentSelfRegion;
            }
            Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][IsUserAndPanelInSameRegion] Local user entered region: {userInWhichRegion}, in region:{panelInWhichRegion}");

            if (userInWhichRegion == panelInWhichRegion)
            {
                Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][IsUserAndPanelInSameRegion] same region return true");
                return true;
            }
            else
            {
                Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][IsUserAndPanelInSameRegion] different region return false");
                return false;
            }
        }

        /// <summary>
        /// Does nothing without a manager. The monitor's texture becomes the capture source, and
        /// the published guid is used as both room and token. Capture and the Agora push run every
        /// 0.033 s, about 30 per second. The JPEG sender pushes once a second at fixed quality 75.
        /// Any running send is stopped before the senders are toggled, so exactly one sender,
        /// chosen by UseAgora, is active when sending restarts.
        /// </summary>
        public void StartSendImage()
        {
            if (PDSVirtualDesktopManager.instance == null)
            {
                return;
            }
            this.imageRenderTexture.RenderTexture = PDSVirtualDesktopManager.instance.GetMonitorRenderTexture(this.monitorId);
            string room = this.myPublishedContentWindowData.guid;
            string token = this.myPublishedContentWindowData.guid;
            if (!isRegisterFocusChanged)
            {
                this.RegisterSetFocusCallback(this.OnFocusChanged);
                isRegisterFocusChanged = true;
            }
            this.imageCapture.SetGetTextureTime(0.033f);
            AgoraEncodeSender agoraEncodeSender = this.imageCapture.GetComponent<AgoraEncodeSender>();
            agoraEncodeSender.SetPushPeriodTimeSec(0.033f);
            GrpcJpgSender grpcJpgSender = this.imageCapture.GetComponent<GrpcJpgSender>();
            grpcJpgSender.SetQuality(GrpcJpgSender.EncodeQaulityMode.Fixed, 75);
            grpcJpgSender.SetPushPeriodTimeSec(1.0f);
            this.imageCapture.StopSendImage();
            if (this.UseAgora)
            {
                agoraEncodeSender.SetEnable(true);
                grpcJpgSender.SetEnable(false);
            }
            else
            {
                agoraEncodeSender.SetEnable(false);
                grpcJpgSender.SetEnable(true);
            }
            this.imageCapture.room = room;
            this.imageCapture.token = token;
            this.imageCapture.StartSendImage(room, token);
        }
        public void StopSendImage()
        {
            this.imageCapture.StopSendImage();
        }

        /// <summary>
        /// Only records and logs real changes, so repeated reports of the same state are dropped
        /// early.
        /// </summary>
        private void OnFocusChanged(bool isFocus)
        {

            if (preIsFocus == isFocus)
            {
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController::OnFocusChanged] " +
                  string.Format("focus doesn't change, return"));
                return;
            }

            preIsFocus = isFocus;
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController::OnFocusChanged] " +
             string.Format("UseAgora:{0}, isFocus:{1}, isSelfPublishedContentWindow:{2}", UseAgora, isFocus, isSelfPublishedContentWindow));
        }
        /// <summary>
        /// Restarts sending with the current UseAgora choice, but only for a published window.
        /// </summary>
        private void ResetCaptureByCaptureType()
        {
            if (!this.IsPublished)
            {
                return;
            }
            this.StartSendImage();
        }

        /// <summary>
        /// Skipped when unpublished. The cast expects statusBar to be a
        /// PDSStatusBarForVirtualDesktopController and throws InvalidCastException otherwise.
        /// </summary>
        private void UpdateAgoraToServer()
        {

            if (!this.IsPublished)
            {
                return;
            }
            Debug.Log($"[PDSContentWindowVirtualDesktopMenuController::UpdateAgoraToServer] UseAgora: {UseAgora}");
            ((PDSStatusBarForVirtualDesktopController)this.statusBar).UpdateDataToServer();
        }

        /// <summary>
        /// Any remote desktop close event closes this window with server deletion; no id is
        /// checked.
        /// </summary>
        private void OnRemoteDesktopContentWindowClose(CloseRemoteDesktopContentWindowEvent theEvent)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController::OnRemoteDesktopContentWindowClose]");
            this.CloseImp(true);
        }
        /// <summary>
        /// Only the window showing the event's monitor closes; other desktop windows ignore it.
        /// </summary>
        private void OnVirtualDesktopContentWindowClose(CloseVirtualDesktopContentWindowEvent theEvent)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController::OnVirtualDesktopContentWindowClose]");
            if (theEvent.monitorId == this.monitorId)
            {
                this.CloseImp(true);
            }
        }
        #endregion

        #region Setter Getter
        public void SetLoadingBlockerActive(bool inShow, bool inWithLoadingCircle = true)
        {
            this.uiView.SetBlockerActive(inShow, inWithLoadingCircle);
        }

        /// <summary>
        /// Null data is ignored. The transform is restored from the saved position, Euler rotation
        /// and scale, and genericData is decoded back into the package. For another owner's window,
        /// mouse control is turned off and the Agora choice, aspect ratio and stream come from the
        /// data. For the signed-in user's own window, a room creator reopens it as owner, and an
        /// unknown non-remote window becomes view-only. Data that fails to decode closes the window
        /// with deletion.
        /// </summary>
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][SetupPublishedContentWindowData]");
            base.SetupPublishedContentWindowData(inData);

            if (inData != null)
            {
                this.transform.position = new Vector3(inData.posX, inData.posY, inData.posZ);
                this.transform.rotation = Quaternion.Euler(inData.rotEulerX, inData.rotEulerY, inData.rotEulerZ);
                this.transform.localScale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);

                this.virtualDesktopData = JsonUtility.FromJson<VirtualDesktopDataPackage>(inData.genericData);
                if (this.virtualDesktopData != null)
                {
                    if (inData.ownerId != VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
                    {
                        this.virtualDesktopMouseControl.enabled = false;
                        this.isSelfPublishedContentWindow = false;
                        this.UseAgora = this.virtualDesktopData.useAgora;
                        Debug.Log("[PDSContentWindowVirtualDesktopMenuController][SetupPublishedContentWindowData] " +
                          string.Format("useAgora:{0} isRemoteDesktop:{1}", UseAgora, virtualDesktopData.isRemoteDesktop));
                        this.aspectRatioFitter.aspectRatio = (float)this.virtualDesktopData.textureWidth / this.virtualDesktopData.textureHeight;
                        this.isUseRemoteDesktop = this.virtualDesktopData.isRemoteDesktop;
                        if (!this.virtualDesktopData.isRemoteDesktop)
                        {
                            // Local desktop streams use inData.guid as room and the stored
                            // published guid as token, matching the guid the owner's
                            // StartSendImage sends on.
                            StartReceivingImage(this.virtualDesktopData.textureWidth, this.virtualDesktopData.textureHeight, inData.guid, this.myPublishedContentWindowData.guid, false);
                        }
                        else
                        { // start remote desktop image sync
                            // Remote streams join the channel named from the host user and
                            // channelSpId, with an empty token and engine encryption.
                            var rdCensorRoomId = RemoteDesktopManager.GetRDCChannelName(virtualDesktopData.rdData.hostUserId, virtualDesktopData.rdData.channelSpId);
                            StartReceivingImage(this.virtualDesktopData.textureWidth,
                                                this.virtualDesktopData.textureHeight, rdCensorRoomId, "", true);
                        }

                        string ownerName = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_Title_Desktop");
                        this.panelText.text = inData.ownerName + String.Format(ownerName, this.virtualDesktopData.monitorId);
                    }
                    else
                    {
                        bool isRoomOwner = false;
                        // True only when the signed-in account is the creator of the current room.
                        if (SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
                        {
                            isRoomOwner = true;
                        }
                        Debug.Log($"[PDSContentWindowVirtualDesktopMenuController][SetupPublishedContentWindowData] isPublishedByRoomCreator: {myPublishedContentWindowData.isPublishedByRoomCreator}, IsRoomOwner:{isRoomOwner}");
                        // The owner path is taken only when the window was published by the room
                        // creator and this client is that creator. It returns here without the
                        // viewer setup.
                        if (myPublishedContentWindowData.isPublishedByRoomCreator && isRoomOwner)
                        {
                            InitOpenWhenIsOwner(this.virtualDesktopData.monitorId);
                            return;
                        }

                        // Here the data is the user's own, but the manager has no window on this
                        // object for the monitor. Reception is stopped and the title shows
                        // "UnKnown" in place of the monitor number.
                        if (this.IsPublishWindowUnknown() && !this.IsRemoteDesktop())
                        {
                            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][SetupPublishedContentWindowData] IsPublishWindowUnknown isSelfPublishedContentWindow set false");
                            this.virtualDesktopMouseControl.enabled = false;
                            this.isSelfPublishedContentWindow = false;
                            this.StopReceivingImage();
                            string ownerName = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_Title_Desktop");
                            this.panelText.text = inData.ownerName + String.Format(ownerName, "UnKnown");
                            return;
                        }

                    }
                    Debug.Log("[PDSContentWindowVirtualDesktopMenuController][SetupPublishedContentWindowData] Found SingleFileData, try to load and show it");
                }
                else
                {
                    Debug.LogError("[PDSContentWindowVirtualDesktopMenuController][SetupPublishedContentWindowData] SingleFileData not found, close self");
                    this.CloseImp();
                }
            }
        }

        /// <summary>
        /// Re-serializes the current package into the model. It has to be called after fields such
        /// as isConferenceCall change, since the stored JSON does not follow them.
        /// </summary>
        public void UpdateContentWindowData()
        {
            if (this.contentWindowModel != null)
            {
                this.contentWindowModel.UpdateContentWindowData(this);
                this.contentWindowModel.SetGenericData(JsonUtility.ToJson(this.virtualDesktopData));
            }
            else
            {
                Debug.LogError("[PDSContentWindowVirtualDesktopMenuController][UpdateContentWindowData] contentWindowModel is null");
            }
        }
        #endregion

        #region Utility Functions
        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, with the fraction dropped by the cast: 2500.9
        /// ms becomes 2500.
        /// </summary>
        private long GetTimeStampInMiliSec()
        {
            return (long)(System.DateTime.UtcNow - timeOf1970).TotalMilliseconds;
        }

        /// <summary>
        /// The renderer material's main texture is read every frame rather than once, so rawImage
        /// keeps showing whatever texture the renderer currently holds.
        /// </summary>
        private IEnumerator SetImageFromServer()
        {
            while (this.isReceivingImage)
            {
                this.rawImage.texture = this.imageRenderer.syncCameraImageRenderer.material.mainTexture;
                yield return null;
            }
        }

        /// <summary>
        /// Only fills numberLimitWarningMsg with the localized warning text.
        /// </summary>
        public void ShowNumberLimitWarningMsg(bool inShow)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][ShowNumberLimitWarningMsg] inShow : " + inShow);

            string tempMsg = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWin_NumberLimit_Warning_Msg");
            this.numberLimitWarningMsg.text = tempMsg;
        }
        /// <summary>
        /// Applies only to this window's monitor, and switches only once: when the data already
        /// marks a conference call, nothing happens. The flag changes in the package but not in the
        /// stored JSON until UpdateContentWindowData runs.
        /// </summary>
        private void OnSwitchToConCallWindow(PDSSwitchToConCallWindowEvent inEvent)
        {
            if (inEvent.monitorId != this.monitorId)
            {
                return;
            }
            if (this.virtualDesktopData == null)
            {
                Debug.LogError("[PDSContentWindowVirtualDesktopMenuController][OnSwitchToConCallWindow] virtualDesktopData is null");
                return;
            }

            if (!this.virtualDesktopData.isConferenceCall)
            {
                this.virtualDesktopData.isConferenceCall = true;
                this.conCallController.JoinConferenceCall();
            }
        }

        /// <summary>
        /// Start-sharing telemetry is raised before the status bar is asked, so it is sent even
        /// when the cast is refused. The base cast runs only if the status bar's cast returns true.
        /// </summary>
        public override bool CastToScreen(int inScreenIndex = 0, AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("PDSContentWindowVirtualDesktopMenuController::CastToScreen");
            // projection frequency telemetry
            EventBus.TriggerEvent<TelemetryStartSharingContentEvent>(
               new TelemetryStartSharingContentEvent(
                   TelemetryContentCategory.VirtualDesktop,
                   FileType.VirtualDesktop,
                   TelemetrySharingTarget.BigScreen));

            if (!((PDSStatusBarForVirtualDesktopController)this.statusBar).CastToScreen(inScreenIndex, inCb, inErrCb))
            {
                return false;
            }
            return base.CastToScreen(inScreenIndex, inCb, inErrCb);
        }

        /// <summary>
        /// The base un-cast runs first, then stop-sharing telemetry is raised on every call.
        /// </summary>
        public override void UnCastToScreen(int inScreenIndex = 0, AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null, bool inImmediately = false, bool inNeedToMoveToHmd = true)
        {
            base.UnCastToScreen(inScreenIndex, inCb, inErrCb, inImmediately, inNeedToMoveToHmd);
            // projection frequency telemetry
            EventBus.TriggerEvent<TelemetryStopSharingContentEvent>(
               new TelemetryStopSharingContentEvent(
                   TelemetryContentCategory.VirtualDesktop,
                   FileType.VirtualDesktop,
                   TelemetrySharingTarget.BigScreen));
        }

        /// <summary>
        /// After a remote disconnect the dialog is shown, the keyboard button is disabled and every
        /// status bar button is turned off. The statusBar view must be a
        /// PDSStatusBarForVirtualDesktopView for the cast to succeed.
        /// </summary>
        private void ShowRemoteDeviceDisconnectDialog()
        {
            Debug.Log("PDSContentWindowVirtualDesktopMenuController::ShowRemoteDeviceDisconnectDialog");
            // show disconnect dialog
            remoteDesktopDisconnectDialog.SetActive(true);

            // disable keyboard
            virtualDesktopKeyboardControl.DisableKeyboardBtn();

            // disable buttons
            ((PDSStatusBarForVirtualDesktopView)statusBar.StatusBarView).SetAllBtnsDisabled();
        }
        #endregion
        /// <summary>
        /// Ignored after destruction, on Windows and macOS standalone players, and on resume. On
        /// pause the stream stops. A self-opened remote desktop window also sends the delete
        /// message and the server delete request if published, then stops device sharing, leaves
        /// the control channel and shows the disconnect dialog. No close event is raised here.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController::OnApplicationPause] " + "pauseStatus:" + pauseStatus);
            if (IsDestroyed)
            {
                Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnApplicationPause] isDestory return");
                return;
            }

            if (Application.platform == RuntimePlatform.WindowsPlayer
              || Application.platform == RuntimePlatform.OSXPlayer)
            {
                return;
            }
            if (!pauseStatus)
            {
                return;
            }
            //stop recieve image
            Debug.Log("[PDSContentWindowVirtualDesktopMenuController][OnApplicationPause] " +
              string.Format("pause, try to stop receiving"));
            if (this.isReceivingImage)
            {
                this.StopReceivingImage();
            }
            if (this.isUseRemoteDesktop && isSelfPublishedContentWindow)
            {
                if (this.IsPublished)
                {
                    VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(this.MyPublishedContentWindowData.guid, GetTimeStampInMiliSec());
                    this.IsUnPublishing = true;
                    VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
                    vrMeetingWebServiceHelper.DeleteContentWindowDataRequest(this.MyPublishedContentWindowData, this.OnDeleteContentWindowDataRequestComplete, this.OnDeleteContentWindowDataRequestFailed);
                }
                RemoteDesktopManager.instance.SendStopShareToDevice(virtualDesktopData.rdData.rdId, virtualDesktopData.rdData.screenId);
                RemoteDesktopManager.instance.LeaveControlChannel(virtualDesktopData.rdData.rdId, virtualDesktopData.rdData.screenId);
                this.ShowRemoteDeviceDisconnectDialog();
            }
        }

    }
}
