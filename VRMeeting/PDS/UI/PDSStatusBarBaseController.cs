/*
 * Base controller for a content window's status bar. It turns the draggers' start and end
 * callbacks into local cursor and UI changes and, for published windows, into multiplayer drag
 * messages, and it handles scale, co-owner and share-lock changes. Awake registers the drag
 * callbacks and event bus listeners and asks for the current share status; OnDestroy removes them.
 * While the local user drags, IsDraggingBySelf makes Update record the window transform into the
 * published data and broadcast it every quarter second. At drag end the data is saved to the
 * server through a hook, and the final position is sent only after that save succeeds. Published
 * data with an empty guid marks the window as unpublished, and nothing is sent for it. Server
 * saving and several button handlers are empty virtual methods here, for subclasses to fill.
 */
using System;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.FloatingUi;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;

namespace VRMeeting.PDS.UI
{
    public class PDSStatusBarBaseController : MonoBehaviour
    {
        /// <summary>
        /// Up to three draggers can move the window. The same start and end handlers are registered
        /// on whichever of them are assigned, and each may be left null.
        /// </summary>
        [SerializeField]
        private FaceHmdDraggable faceHmdDragger = null;

        [SerializeField]
        private ObjLocalSpacePlanarDragHelper planarDragger = null;

        [SerializeField]
        private ObjUserSphereDragHelper sphereDragger = null;

        [SerializeField]
        protected PDSUiStackObj parentUiStackObj = null;

        [SerializeField]
        protected PDSStatusBarBaseView statusBarView = null;

        [SerializeField]
        protected VRMeetingUpsellDialogHandler upsellDialogHandler = null;

        [SerializeField]
        protected RectTransform panelRoot = null;

        [SerializeField]
        protected PDSStatusBarCoOwnerIconController coOwnerIcon = null;

        /// <summary>
        /// Widgets whose own cursor is hidden during a drag, so that only the custom drag cursor
        /// shows.
        /// </summary>
        [SerializeField]
        protected CommonComponent.IVRWidget[] draggerWidgets = null;

        [SerializeField]
        protected GameObject customCursorForDragging = null;

        [SerializeField]
        protected TMPro.TextMeshProUGUI customCursorHintText = null;

        /// <summary>
        /// Added to the custom cursor's local z after it is placed on the ray hit point, moving it
        /// slightly off the surface.
        /// </summary>
        [SerializeField]
        protected float customCursorZOffset = -0.006f;

        /// <summary>
        /// Objects hidden when a drag starts, if active, and shown again when it ends, if inactive.
        /// </summary>
        [SerializeField]
        protected GameObject[] hidedGoWhenDragging = null;

        public bool IsWindowCoOwner = false;

        /// <summary>
        /// Hand of the current or last drag. OnEverySingleHandHoverStay moves the cursor only for
        /// this hand.
        /// </summary>
        private CommonComponent.Hand draggingHand = CommonComponent.Hand.RIGHT;
        /// <summary>
        /// Seconds between position broadcasts while the local user drags a published window.
        /// </summary>
        private readonly float draggingSendOutInfoPeriod = 0.25f;
        /// <summary>
        /// Accumulates unscaled frame time between broadcasts. The remainder is carried over, not
        /// reset, after each send.
        /// </summary>
        private float draggingTimeCounter = 0.0f;

        /// <summary>
        /// Set by SetupOffsetWithGenie at the end of each drag by the local user.
        /// </summary>
        private Vector3 offsetWithCameraRig = Vector3.zero;

        /// <summary>
        /// Unix epoch in UTC; the base for GetTimeStampInMiliSec.
        /// </summary>
        private readonly DateTime timeOf1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Set from outside while another user drags this window. If it is true when a local drag
        /// starts, dragging is switched off instead.
        /// </summary>
        private bool isDraggingByOther = false;
        private bool isDraggingBySelf = false;
        /// <summary>
        /// Cleared to 0 whenever IsDraggingBySelf is set to false.
        /// </summary>
        private long startDragBySelfTimeStamp = 0;
        /// <summary>
        /// Last lock state received from either share-lock event.
        /// </summary>
        private bool isLockShare = false;

        public PDSUiStackObj ParentUiStackObj {
            get {
                return parentUiStackObj;
            }
        }

        public PDSStatusBarBaseView StatusBarView {
            get {
                return statusBarView;
            }
        }

        public PDSStatusBarCoOwnerIconController CoOwnerIcon {
            get {
                return coOwnerIcon;
            }
        }

        public bool IsDraggingByOther {
            get {
                return isDraggingByOther;
            }
            set {
                isDraggingByOther = value;
            }
        }

        public bool IsDraggingBySelf {
            get {
                return isDraggingBySelf;
            }
            // Ending the local drag through this setter also clears the start timestamp, so the
            // two never disagree.
            set {
                isDraggingBySelf = value;
                if (!isDraggingBySelf) {
                    startDragBySelfTimeStamp = 0;
                }
            }
        }

        public long StartDragBySelfTimeStamp {
            get {
                return startDragBySelfTimeStamp;
            }
            set {
                startDragBySelfTimeStamp = value;
            }
        }

        public bool IsLockShare {
            get {
                return isLockShare;
            }
        }
        #region Mono
        protected virtual void Awake()
        {
            if (null == faceHmdDragger) {
                Debug.Log("[PDSStatusBarBaseController][Awake] faceHmdDragger is null");
            }
            else {
                // On the face-HMD dragger, the end handler is bound to its
                // release-while-not-pressed callback rather than a plain end callback.
                faceHmdDragger.AddStartDraggingWithHandCb(OnStartDragByRay);
                faceHmdDragger.AddEndDraggingNotInPressDownWithHandCb(OnEndDragByRay);
            }
            if (null == planarDragger) {
                Debug.Log("[PDSStatusBarBaseController][Awake] planarDragger is null");
            }
            else {
                planarDragger.AddStartDraggingWithHandCb(OnStartDragByRay);
                planarDragger.AddEndDraggingWithHandCb(OnEndDragByRay);
            }
            if (null != sphereDragger) {
                sphereDragger.AddStartDraggingWithHandCb(OnStartDragByRay);
                sphereDragger.AddEndDraggingWithHandCb(OnEndDragByRay);
            }
            if (null != customCursorHintText) {
                customCursorHintText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_CursorHint_MoveOrRotate");
            }


            // The listeners must be registered before the request below, because the reply arrives
            // through OnPDSContentWindowUiUpdateShareStatus.
            EventBus.StartListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShare);
            EventBus.StartListeningEvent<PDSContentWindowUiUpdateShareStatusEvent>(OnPDSContentWindowUiUpdateShareStatus);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent>(OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent);
            // Asks once for the current share lock state, so a new status bar starts with the
            // right request-control button state.
            EventBus.TriggerEvent(new PDSContentWindowUiRequestShareStatusEvent());

        }
        protected virtual void Start()
        {

        }

        protected virtual void OnDestroy()
        {
            if (null == faceHmdDragger) {
                Debug.Log("[PDSStatusBarBaseController][OnDestroy] faceHmdDragger is null");
            }
            else {
                faceHmdDragger.RemoveStartDraggingWithHandCb(OnStartDragByRay);
                faceHmdDragger.RemoveEndDraggingWithHandCb(OnEndDragByRay);
            }
            if (null == planarDragger) {
                Debug.Log("[PDSStatusBarBaseController][OnDestroy] planarDragger is null");
            }
            else {
                planarDragger.RemoveStartDraggingWithHandCb(OnStartDragByRay);
                planarDragger.RemoveEndDraggingWithHandCb(OnEndDragByRay);
            }
            if (null != sphereDragger) {
                sphereDragger.RemoveStartDraggingWithHandCb(OnStartDragByRay);
                sphereDragger.RemoveEndDraggingWithHandCb(OnEndDragByRay);
            }
            // Tells listeners to close this stack object's child mirror window before the
            // listeners are removed.
            EventBus.TriggerEvent(new PDSCloseChildMirrorWindowEvent(parentUiStackObj));

            EventBus.StopListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShare);
            EventBus.StopListeningEvent<PDSContentWindowUiUpdateShareStatusEvent>(OnPDSContentWindowUiUpdateShareStatus);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent>(OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent);

        }
        #endregion //Mono
        #region Handling drag question
        /// <summary>
        /// The boxed argument must be a CommonComponent.Hand; the cast below throws for any other
        /// type. The cursor, hidden objects and dragger settings change for every window, but start
        /// messages are sent only for a window that has a guid and is not being dragged by someone
        /// else.
        /// </summary>
        protected virtual void OnStartDragByRay(System.Object inHand)
        {
            if (null != parentUiStackObj) {
                parentUiStackObj.IsFocus = true;
            }

            draggingHand = (CommonComponent.Hand)inHand;

            if (null != draggerWidgets) {
                for (int i = 0; i < draggerWidgets.Length; ++i) {
                    if (null != draggerWidgets[i]) {
                        draggerWidgets[i].SetHideCursor(true);
                    }
                }
            }

            if (null != customCursorForDragging) {
                // The cursor keeps the same size whatever the window's scale. Example: at parent
                // scale 2, the local scale becomes 0.035, which appears as 0.07 at scale 1. A zero
                // scale is treated as 1 to avoid dividing by zero.
                var tempParentScaleX = parentUiStackObj.transform.localScale.x;
                if (0.0f == tempParentScaleX) {
                    tempParentScaleX = 1.0f;
                }
                customCursorForDragging.transform.localScale = new Vector3((0.07f / tempParentScaleX), (0.07f / tempParentScaleX), (0.07f / tempParentScaleX));
                customCursorForDragging.SetActive(true);
            }

            if (null != hidedGoWhenDragging) {
                for (int i = 0; i < hidedGoWhenDragging.Length; ++i) {
                    if (null != hidedGoWhenDragging[i] && true == hidedGoWhenDragging[i].activeSelf) {
                        hidedGoWhenDragging[i].SetActive(false);
                    }
                }
            }

            // Vector from the window to the head camera, handed to the draggers so they start from
            // the window's current place.
            var tempCameraToWindowOffset = VRSystem.instance.HmdManager.CameraHeadObj.transform.position - parentUiStackObj.transform.position;

            if (null != faceHmdDragger) {
                faceHmdDragger.ResetPosition(tempCameraToWindowOffset);
            }

            if (null != sphereDragger) {
                sphereDragger.ResetPosition(tempCameraToWindowOffset);
            }

            if (null != parentUiStackObj) {
                Debug.Log("[PDSStatusBarBaseController][OnStartDragByRay] draggingHand : " + draggingHand.ToString() + ", UI obj instance id : " + parentUiStackObj.gameObject.GetInstanceID().ToString());
                if (null != planarDragger) {
                    PDSUiObjStackData tempStackData = parentUiStackObj.SearchUiInWhichStack();
                    if (null != tempStackData) {
                        // When the window shares a stack with other UIs (count above 1), it moves
                        // 0.08 toward the user as the drag starts. When it is alone or in no
                        // stack, it does not move. OnEndDragByRay sets both back to 0.
                        if (tempStackData.UiStack.Count > 1) {
                            planarDragger.MoveTowardDistanceWhenStartDragging = 0.08f;
                        }
                        else {
                            planarDragger.MoveTowardDistanceWhenStartDragging = 0.0f;
                        }
                    }
                    else {
                        planarDragger.MoveTowardDistanceWhenStartDragging = 0.0f;
                    }
                }
                if (null != sphereDragger) {
                    PDSUiObjStackData tempStackData = parentUiStackObj.SearchUiInWhichStack();
                    if (null != tempStackData) {
                        if (tempStackData.UiStack.Count > 1) {
                            sphereDragger.MoveTowardDistanceWhenStartDragging = 0.08f;
                        }
                        else {
                            sphereDragger.MoveTowardDistanceWhenStartDragging = 0.0f;
                        }
                    }
                    else {
                        sphereDragger.MoveTowardDistanceWhenStartDragging = 0.0f;
                    }
                }
                // Raised before the checks below, so stack listeners see the start even when drag
                // messages are not sent.
                EventBus.TriggerEvent(new PDSStartDraggingStackUiEvent(parentUiStackObj, draggingHand));
            }
            else {
                Debug.LogError("[PDSStatusBarBaseController][OnStartDragByRay] parentUiStackObj is null");
                return;
            }

            if (null != parentUiStackObj.MyPublishedContentWindowData) {
                // An empty guid means the window is unpublished: the drag is local only,
                // IsPublished is forced false, and Update and OnEndDragByRay send nothing for it.
                if (true == string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid)) {
                    IsDraggingBySelf = true;
                    parentUiStackObj.IsPublished = false;
                    Debug.Log("[PDSStatusBarBaseController][OnStartDragByRay] This content window has no GUID, means not published, no need to inform others it's started dragging");
                }
                else {
                    if (true == IsDraggingByOther) {
                        Debug.LogError("[PDSStatusBarBaseController][OnStartDragByRay] This note is dragging by other, GUID : " + parentUiStackObj.MyPublishedContentWindowData.guid);
                        // The local drag is refused by disabling all draggers. IsDraggingBySelf
                        // stays false, so no periodic messages are sent.
                        SetEnableDrag(false);
                    }
                    else {
                        IsDraggingBySelf = true;

                        //Record host-side trans first
                        parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();

                        // The UTC millisecond timestamp travels with the start message, which is
                        // sent after the transform has been written into the published data.
                        VRMeetingMultiplayerManager.instance.SendStartDragContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, GetTimeStampInMiliSec(), draggingHand);
                    }
                }
            }
        }
        protected virtual void OnEndDragByRay(System.Object inHand)
        {
            // Sets draggingHand again from the ending hand before the messages below use it.
            draggingHand = (CommonComponent.Hand)inHand;
            if (null != draggerWidgets) {
                for (int i = 0; i < draggerWidgets.Length; ++i) {
                    if (null != draggerWidgets[i]) {
                        draggerWidgets[i].SetHideCursor(false);
                    }
                }
            }

            if (null != customCursorForDragging) {
                customCursorForDragging.SetActive(false);
            }

            if (null != hidedGoWhenDragging) {
                for (int i = 0; i < hidedGoWhenDragging.Length; ++i) {
                    if (null != hidedGoWhenDragging[i] && false == hidedGoWhenDragging[i].activeSelf) {
                        hidedGoWhenDragging[i].SetActive(true);
                    }
                }
            }

            if (null != parentUiStackObj) {
                Debug.Log("[PDSStatusBarBaseController][OnEndDragByRay] draggingHand : " + draggingHand.ToString() + ", UI obj instance id : " + parentUiStackObj.gameObject.GetInstanceID().ToString());
                EventBus.TriggerEvent(new PDSStopDraggingStackUiEvent(parentUiStackObj, draggingHand));
            }
            else {
                Debug.LogError("[PDSStatusBarBaseController][OnEndDragByRay] parentUiStackObj is null");
            }


            // For a drag by the local user, the window data is saved to the server first. Only in
            // the success callback are the final dragging and end-drag messages sent, so other
            // clients receive a position the server already holds. On error, only a log line is
            // written.
            if (true == IsDraggingBySelf) {
                // Runs before the guid check, so the offset is updated for unpublished windows
                // too.
                SetupOffsetWithGenie();
                if (null != parentUiStackObj.MyPublishedContentWindowData) {
                    if (false == string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid)) {

                        parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();

                        UpdateContentWindowDataToServer(
                            () => {
                                Debug.Log("[PDSStatusBarBaseController][OnEndDragByRay] window guid : " + parentUiStackObj.MyPublishedContentWindowData.guid + ", trans : " + parentUiStackObj.MyPublishedContentWindowData.PrintTransformInfo());
                                VRMeetingMultiplayerManager.instance.SendDraggingContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, parentUiStackObj.MyPublishedContentWindowData.posX, parentUiStackObj.MyPublishedContentWindowData.posY, parentUiStackObj.MyPublishedContentWindowData.posZ, parentUiStackObj.MyPublishedContentWindowData.rotEulerX, parentUiStackObj.MyPublishedContentWindowData.rotEulerY, parentUiStackObj.MyPublishedContentWindowData.rotEulerZ);
                                VRMeetingMultiplayerManager.instance.SendEndDragContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, GetTimeStampInMiliSec(), draggingHand, parentUiStackObj.MyPublishedContentWindowData.posX, parentUiStackObj.MyPublishedContentWindowData.posY, parentUiStackObj.MyPublishedContentWindowData.posZ, parentUiStackObj.MyPublishedContentWindowData.rotEulerX, parentUiStackObj.MyPublishedContentWindowData.rotEulerY, parentUiStackObj.MyPublishedContentWindowData.rotEulerZ);
                            },
                            (inErr) => {
                                Debug.LogError("[PDSStatusBarBaseController][OnEndDragByRay] Error : " + inErr);
                            }
                            );

                    }
                    else {
                        Debug.LogError("[PDSStatusBarBaseController][OnStartDragByRay] This window has no GUID");
                    }
                }
            }
            else {
                // Reached when the end callback fires without a local drag, for instance after the
                // start found the window dragged by another user. The local transform is still
                // recorded and broadcast, with no server save and no guid check.
                if (null != parentUiStackObj.MyPublishedContentWindowData) {
                    Debug.LogError("[PDSStatusBarBaseController][OnEndDragByRay] not dragging by self, but end drag callback triggered, should be force cancelled drag(drag with others in the same time)");

                    //Record host-side trans first
                    parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();

                    VRMeetingMultiplayerManager.instance.SendDraggingContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, parentUiStackObj.MyPublishedContentWindowData.posX, parentUiStackObj.MyPublishedContentWindowData.posY, parentUiStackObj.MyPublishedContentWindowData.posZ, parentUiStackObj.MyPublishedContentWindowData.rotEulerX, parentUiStackObj.MyPublishedContentWindowData.rotEulerY, parentUiStackObj.MyPublishedContentWindowData.rotEulerZ);
                    VRMeetingMultiplayerManager.instance.SendEndDragContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, GetTimeStampInMiliSec(), draggingHand, parentUiStackObj.MyPublishedContentWindowData.posX, parentUiStackObj.MyPublishedContentWindowData.posY, parentUiStackObj.MyPublishedContentWindowData.posZ, parentUiStackObj.MyPublishedContentWindowData.rotEulerX, parentUiStackObj.MyPublishedContentWindowData.rotEulerY, parentUiStackObj.MyPublishedContentWindowData.rotEulerZ);
                }
            }


            // Cleared after both branches; through the setter this also zeroes the start
            // timestamp.
            IsDraggingBySelf = false;

            if (null != planarDragger) {
                // Resets the move-toward distance set at drag start, so a later drag without a
                // stack check starts from zero.
                planarDragger.MoveTowardDistanceWhenStartDragging = 0.0f;
            }
            if (null != sphereDragger) {
                sphereDragger.MoveTowardDistanceWhenStartDragging = 0.0f;
            }
        }
        private void Update()
        {
            // Runs every frame, but only a published window (non-empty guid) dragged by the local
            // user sends anything.
            if (null == parentUiStackObj || null == parentUiStackObj.MyPublishedContentWindowData) {
                return;
            }
            if (true == string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid)) {
                return;
            }

            if (IsDraggingBySelf) {
                draggingTimeCounter += Time.unscaledDeltaTime;
                // Example with 0.1 s frames: after three frames the counter reaches 0.3, which
                // exceeds 0.25, so one message is sent and 0.05 is kept. This holds the average
                // rate at one message per 0.25 s.
                if (draggingTimeCounter > draggingSendOutInfoPeriod) {
                    draggingTimeCounter -= draggingSendOutInfoPeriod;

                    //Record host-side trans first
                    parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();

                    VRMeetingMultiplayerManager.instance.SendDraggingContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, parentUiStackObj.MyPublishedContentWindowData.posX, parentUiStackObj.MyPublishedContentWindowData.posY, parentUiStackObj.MyPublishedContentWindowData.posZ, parentUiStackObj.MyPublishedContentWindowData.rotEulerX, parentUiStackObj.MyPublishedContentWindowData.rotEulerY, parentUiStackObj.MyPublishedContentWindowData.rotEulerZ);
                }
            }
        }
        /// <summary>
        /// Follows only the dragging hand, and only while the custom cursor is shown. The cursor
        /// goes to the ray hit point, takes the rotation of the hit object, and is then pushed
        /// along its local z by customCursorZOffset.
        /// </summary>
        public void OnEverySingleHandHoverStay(Hand inHand, InputInfo inInfo)
        {
            if (draggingHand != inHand) {
                return;
            }

            if (true == customCursorForDragging.activeSelf) {
                ControllerInfo tempControlInfo;
                if (Hand.RIGHT == inHand) {
                    tempControlInfo = inInfo.RightControl;
                }
                else {
                    tempControlInfo = inInfo.LeftControl;
                }
                if (tempControlInfo.raycastHit.HasValue) {
                    customCursorForDragging.transform.position = tempControlInfo.raycastHit.Value.point;
                    customCursorForDragging.transform.rotation = tempControlInfo.raycastHit.Value.transform.rotation;
                    customCursorForDragging.transform.localPosition = customCursorForDragging.transform.localPosition + new Vector3(0.0f, 0.0f, customCursorZOffset);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses. The base version does nothing and calls neither callback, so the
        /// messages that wait on it, at drag end and after scaling, are sent only when a subclass
        /// overrides it.
        /// </summary>
        protected virtual void UpdateContentWindowDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
        }
        protected virtual void UnPublishContentWindowDataToServer(CallbackDefs.VoidDelegate inCb)
        {
        }

        #endregion //Handling drag question
        #region Input callbacks
        public virtual void OnCloseBtnClick()
        {
        }
        public virtual void OnPublishBtnClick()
        {
        }
        public virtual void OnUnPublishBtnClick()
        {
        }
        /// <summary>
        /// Both upsell handlers open the same dialog inside panelRoot and do nothing when no
        /// handler is assigned.
        /// </summary>
        public virtual void OnPublishBtnForUpSellClick()
        {
            if (null != upsellDialogHandler) {
                upsellDialogHandler.PopupDialogInContentWindow(panelRoot);
            }
        }
        public virtual void OnCastToScreenBtnForUpSellClick()
        {
            if (null != upsellDialogHandler) {
                upsellDialogHandler.PopupDialogInContentWindow(panelRoot);
            }
        }

        /// <summary>
        /// Each scale button applies its fixed ratio to the stack object, re-enables the title and
        /// owner name, then passes the resulting local scale to
        /// SendScaleInfoToServerAndInformOthers.
        /// </summary>
        public virtual void On05XBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][On05XBtnClick]");
            if (null != parentUiStackObj) {
                parentUiStackObj.ScaleUiSize(PDSStatusBarBaseView.UiScaleRatio.ZERO_POINT_FIVE);
                statusBarView.ReEnableTitleText();
                statusBarView.ReEnableOwnerName();

            }
            SendScaleInfoToServerAndInformOthers(parentUiStackObj.transform.localScale.x, parentUiStackObj.transform.localScale.y, parentUiStackObj.transform.localScale.z);
        }
        public virtual void On1XBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][On1XBtnClick]");
            if (null != parentUiStackObj) {
                parentUiStackObj.ScaleUiSize(PDSStatusBarBaseView.UiScaleRatio.ONE);
                statusBarView.ReEnableTitleText();
                statusBarView.ReEnableOwnerName();
            }
            SendScaleInfoToServerAndInformOthers(parentUiStackObj.transform.localScale.x, parentUiStackObj.transform.localScale.y, parentUiStackObj.transform.localScale.z);
        }
        public virtual void On2XBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][On2XBtnClick]");
            if (null != parentUiStackObj) {
                parentUiStackObj.ScaleUiSize(PDSStatusBarBaseView.UiScaleRatio.TWO);
                statusBarView.ReEnableTitleText();
                statusBarView.ReEnableOwnerName();
            }
            SendScaleInfoToServerAndInformOthers(parentUiStackObj.transform.localScale.x, parentUiStackObj.transform.localScale.y, parentUiStackObj.transform.localScale.z);
        }
        public virtual void On4XBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][On4XBtnClick]");
            if (null != parentUiStackObj) {
                parentUiStackObj.ScaleUiSize(PDSStatusBarBaseView.UiScaleRatio.FOUR);
                statusBarView.ReEnableTitleText();
                statusBarView.ReEnableOwnerName();
            }
            SendScaleInfoToServerAndInformOthers(parentUiStackObj.transform.localScale.x, parentUiStackObj.transform.localScale.y, parentUiStackObj.transform.localScale.z);
        }
        public virtual void On8XBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][On8XBtnClick]");
            if (null != parentUiStackObj) {
                parentUiStackObj.ScaleUiSize(PDSStatusBarBaseView.UiScaleRatio.EIGHT);
                statusBarView.ReEnableTitleText();
                statusBarView.ReEnableOwnerName();
            }
            SendScaleInfoToServerAndInformOthers(parentUiStackObj.transform.localScale.x, parentUiStackObj.transform.localScale.y, parentUiStackObj.transform.localScale.z);
        }
        public virtual void OnRequestControlBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][OnRequestControlBtnClick][Enter]");
            // The waiting UI is shown as soon as the message is sent, without waiting for the
            // owner's answer.
            parentUiStackObj.SendRequestControlMessage();
            parentUiStackObj.ShowWaitingRequestControlUi(true);
            Debug.Log("[PDSStatusBarBaseController][OnRequestControlBtnClick][Leave]");
        }
        public virtual void OnUnrequestControlBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][OnUnrequestControlBtnClick][Enter]");
            parentUiStackObj.SendUnrequestControlMessage();
            Debug.Log("[PDSStatusBarBaseController][OnUnrequestControlBtnClick][Leave]");
        }
        public virtual void OnOpenTutorialCardBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseController][OnOpenTutorialCardBtnClick][Enter]");
            // Passes true to reset the first-time tutorial card flag, so the card can appear
            // again.
            PDSSettingsUtils.ResetFirstTimeTutorialCard(true);
            Debug.Log("[PDSStatusBarBaseController][OnOpenTutorialCardBtnClick][Leave]");
        }
        /// <summary>
        /// There are three cases. With no guid, IsPublished is set false and nothing is sent. With
        /// a guid but not published, the transform is only recorded. With a published window, the
        /// data is saved and the scale is sent to others after the save succeeds.
        /// </summary>
        private void SendScaleInfoToServerAndInformOthers(float inScaleX, float inScaleY, float inScaleZ)
        {
            if (null != parentUiStackObj.MyPublishedContentWindowData) {
                if (true == string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid)) {
                    parentUiStackObj.IsPublished = false;
                    Debug.Log("[PDSStatusBarBaseController][SendScaleInfoToServerAndInformOthers] This content window has no GUID, means not published, no need to inform others it's re-scaled");
                }
                else {
                    //Record host-side trans first
                    parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();

                    if (true == parentUiStackObj.IsPublished) {

                        // The blocker covers the window while the save is pending, and both
                        // callbacks lower it again.
                        parentUiStackObj.SetBlockerActive(true, true);

                        UpdateContentWindowDataToServer(
                            () => {
                                Debug.Log("[PDSStatusBarBaseController][SendScaleInfoToServerAndInformOthers] UpdateContentWindowDataToServer completed, try to send message to others");
                                VRMeetingMultiplayerManager.instance.SendScaleContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, inScaleX, inScaleY, inScaleZ);
                                parentUiStackObj.SetBlockerActive(false, true);
                            },
                            (inErr) => {
                                Debug.Log("[PDSStatusBarBaseController][SendScaleInfoToServerAndInformOthers] Error : " + inErr);
                                parentUiStackObj.SetBlockerActive(false, true);
                            }
                            );
                    }
                    else {
                        Debug.Log("[PDSStatusBarBaseController][SendScaleInfoToServerAndInformOthers] not a published window, no need to send info to server");
                    }
                }
            }
        }

        /// <summary>
        /// Switches all three draggers, unlike SetAllowDrag below, which touches only the sphere
        /// dragger.
        /// </summary>
        public void SetEnableDrag(bool inEnable)
        {
            Debug.Log("[PDSStatusBarBaseController][SetEnableDrag] inEnable : " + inEnable.ToString());

            if (null != parentUiStackObj) {
                Debug.Log("[PDSStatusBarBaseController][SetEnableDrag] GOID : " + parentUiStackObj.gameObject.GetInstanceID().ToString());
                if (null != parentUiStackObj.MyPublishedContentWindowData) {
                    Debug.Log("[PDSStatusBarBaseController][SetEnableDrag] window guid : " + parentUiStackObj.MyPublishedContentWindowData.guid + ", owner : " + parentUiStackObj.MyPublishedContentWindowData.ownerId + ", self id : " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                }
            }

            if (null != faceHmdDragger) {
                faceHmdDragger.AllowDrag = inEnable;
            }
            if (null != planarDragger) {
                planarDragger.SetAllowDrag(inEnable);
            }
            if (null != sphereDragger) {
                sphereDragger.AllowDrag = inEnable;
            }
        }
        public virtual void SetOwnerControlableBtns(bool inEnable)
        {
            if (null != statusBarView) {
                statusBarView.SetOwnerControlableBtnsEnable(inEnable);
            }
        }
        public virtual void ShowOwnerVisibleUis(bool inShow)
        {
            if (null != statusBarView) {
                statusBarView.ShowOwnerVisibleUis(inShow);
            }
        }

        /// <summary>
        /// Cast mode closes the scale menu and the cast sub menu, disables the scale and unpublish
        /// buttons, and stops the number limit warning. The reverse method re-enables these but
        /// does not reopen the menus.
        /// </summary>
        public virtual void SetToCastToBigScreenMode()
        {
            Debug.Log("[PDSStatusBarBaseController][SetToCastToBigScreenMode]");
            statusBarView.OnCloseScaleMenuBtnClick();
            statusBarView.OnCloseCastToBigScreenSubMenuClick();
            statusBarView.SetOpenScaleMenuBtnEnable(false);
            statusBarView.SetUnPublishBtnEnable(false);
            statusBarView.CanShowNumberLimitWarn(false);
            statusBarView.ReEnableTitleText();
        }
        public virtual void ReverseSetToCastToBigScreenMode()
        {
            Debug.Log("[PDSStatusBarBaseController][UnSetToCastToBigScreenMode]");
            statusBarView.SetOpenScaleMenuBtnEnable(true);
            statusBarView.SetUnPublishBtnEnable(true);
            statusBarView.CanShowNumberLimitWarn(true);
            statusBarView.ReEnableTitleText();
        }
        #endregion //Input callbacks
        #region Utils
        public void SetupOffsetWithGenie()
        {
            // Measured from the camera rig root to this status bar's transform, not to the
            // window's.
            offsetWithCameraRig = this.transform.position - VRSystem.instance.CameraRigRoot.transform.position;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, truncated by the cast. Example: 1.5 s after
        /// the epoch gives 1500.
        /// </summary>
        public long GetTimeStampInMiliSec()
        {
            DateTime now = DateTime.UtcNow;

            TimeSpan elapsedTime = now - timeOf1970;

            return (long)elapsedTime.TotalMilliseconds;
        }

        public bool IsDragging()
        {
            // Only the sphere dragger counts; drags by the other two draggers report false.
            return null != sphereDragger && sphereDragger.IsDragging;
        }
        public void StopDragging()
        {
            if (null != sphereDragger) {
                sphereDragger.StopDragging(sphereDragger.CurrentDraggingHand);
            }
        }
        public void SetAllowDrag(bool inAllow)
        {
            if (null != sphereDragger) {
                sphereDragger.AllowDrag = inAllow;
            }
        }
        public void ReAssignDragOffset(Vector3 inOffset)
        {
            // Requires an assigned sphere dragger, because the value is written without a null
            // check.
            sphereDragger.DragPositionOffset = inOffset;
        }
        public Vector3 GetDragGrabPositionOffset()
        {
            if (null != sphereDragger) {
                return sphereDragger.DragPositionOffset;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// The three guards return without calling either callback. Otherwise the co-owner is
        /// removed from the local copy first and the whole window data is sent, with the last
        /// argument false. On success, everyone is asked to refresh, the blocker is lowered and
        /// inCb runs; on error, the blocker is lowered and inErrCb runs.
        /// </summary>
        public virtual void RemoveCoOwner(string inCoOwnerId, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[PDSStatusBarBaseController][RemoveCoOwner][Enter] inCoOwnerId : " + inCoOwnerId);

            if (null == parentUiStackObj) {
                Debug.Log("[PDSStatusBarBaseController][RemoveCoOwner] window is null");
                return;
            }

            if (true == parentUiStackObj.IsDestroyed) {
                Debug.Log("[PDSStatusBarBaseController][RemoveCoOwner] window is destroyed");
                return;
            }

            if (true == parentUiStackObj.IsUnPublishing) {
                Debug.Log("[PDSStatusBarBaseController][RemoveCoOwner] window is unpublishing");
                return;
            }

            if (null != parentUiStackObj && null != parentUiStackObj.MyPublishedContentWindowData) {
                parentUiStackObj.SetBlockerActive(true, true);
                // Guid and owner are copied before the request so the success log names the values
                // from the time of the call.
                string tempWindowGuid = parentUiStackObj.MyPublishedContentWindowData.guid;
                string tempWindowOwnerId = parentUiStackObj.MyPublishedContentWindowData.ownerId;
                parentUiStackObj.MyPublishedContentWindowData.RemoveCoOwnerId(inCoOwnerId);

                var tempWebSvcHelper = new VrMeetingWebServiceHelper();
                tempWebSvcHelper.UpdateContentWindowDataRequest(parentUiStackObj.MyPublishedContentWindowData,
                    (inStr) => {
                        Debug.Log("[PDSStatusBarBaseController][RemoveCoOwner] tempWindowGuid : " + tempWindowGuid + ", tempWindowOwnerId : " + tempWindowOwnerId + ", requesterId : " + inCoOwnerId + ", reason : reject");

                        VRMeetingMultiplayerManager.instance.SendPDSAskToRefreshPublishedContentWindowDataMessage();

                        parentUiStackObj.SetBlockerActive(false, true);
                        if (null != inCb) {
                            inCb(inStr);
                        }
                    },
                    (inErr) => {
                        Debug.LogError("[PDSStatusBarBaseController][RemoveCoOwner] Send web request error : " + inErr);
                        parentUiStackObj.SetBlockerActive(false, true);
                        if (null != inErrCb) {
                            inErrCb(inErr);
                        }
                    },
                    false
                    );
            }
            else {
                Debug.LogError("[PDSStatusBarBaseController][RemoveCoOwner] parentUiStackObj or its MyPublishedContentWindowData is null");
            }

            Debug.Log("[PDSStatusBarBaseController][RemoveCoOwner][Leave]");
        }

        public void ShowOpenTutorialCardBtn(bool inShow)
        {
            Debug.Log("[PDSStatusBarBaseController][ShowOpenTutorialCardBtn][Enter] inShow : " + inShow.ToString());
            statusBarView.ShowOpenTutorialCardBtn(inShow);

            // A window sized as a big screen never shows the tutorial button: whatever inShow was,
            // it is hidden again here.
            if (true == parentUiStackObj.IsSizeAsBigScreen()) {
                statusBarView.ShowOpenTutorialCardBtn(false);
            }

            Debug.Log("[PDSStatusBarBaseController][ShowOpenTutorialCardBtn][Leave]");
        }

        /// <summary>
        /// On lock, a local co-owner gives up control by removing itself from the local list and
        /// sending an unrequest message. Any user with a waiting request has it cancelled. Either
        /// way, the request button is disabled. On unlock, the button is enabled only if the window
        /// has no co-owner.
        /// </summary>
        private void OnHostControlBeRequestedToLockShare(HostControlBeRequestedToLockShareEvent inEvent)
        {
            Debug.Log("[PDSStatusBarBaseController][OnHostControlBeRequestedToLockShare][Enter] lock : " + inEvent.isLock.ToString());
            isLockShare = inEvent.isLock;
            if (true == isLockShare) {
                if (null != parentUiStackObj && null != parentUiStackObj.MyPublishedContentWindowData) {
                    if (true == parentUiStackObj.MyPublishedContentWindowData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id)) {
                        Debug.Log("[PDSStatusBarBaseController][OnHostControlBeRequestedToLockShare] Local client is co-owner of this window, try to give up the control");
                        parentUiStackObj.MyPublishedContentWindowData.RemoveCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                        OnUnrequestControlBtnClick();
                        statusBarView.SetRequestControlBtnEnable(false);
                    }
                    else {
                        if (true == parentUiStackObj.IsShowingWaitingRequestControlUi()) {
                            parentUiStackObj.ForceCancelWaitingRequestControl();
                        }
                        statusBarView.SetRequestControlBtnEnable(false);
                    }
                }
            }
            else {
                if (null != parentUiStackObj && null != parentUiStackObj.MyPublishedContentWindowData && true == parentUiStackObj.MyPublishedContentWindowData.IsCoOwnerEmpty()) {
                    Debug.Log("[PDSStatusBarBaseController][OnHostControlBeRequestedToLockShare] Unlock sharing, and this window has no co-owner");
                    statusBarView.SetRequestControlBtnEnable(true);
                }
            }
            Debug.Log("[PDSStatusBarBaseController][OnHostControlBeRequestedToLockShare][Leave]");
        }

        /// <summary>
        /// Reply to the request raised in Awake. Unlike the host lock event, it does not cancel a
        /// waiting request, and on unlock it enables the request button whether or not co-owners
        /// exist.
        /// </summary>
        private void OnPDSContentWindowUiUpdateShareStatus(PDSContentWindowUiUpdateShareStatusEvent inEvent)
        {
            Debug.Log("[PDSStatusBarBaseController][OnPDSContentWindowUiUpdateShareStatus][Enter] lock : " + inEvent.isLock.ToString());
            isLockShare = inEvent.isLock;
            if (true == isLockShare) {
                if (null != parentUiStackObj && null != parentUiStackObj.MyPublishedContentWindowData) {
                    if (true == parentUiStackObj.MyPublishedContentWindowData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id)) {
                        Debug.Log("[PDSStatusBarBaseController][OnPDSContentWindowUiUpdateShareStatus] Local client is co-owner of this window, try to give up the control");
                        parentUiStackObj.MyPublishedContentWindowData.RemoveCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                        OnUnrequestControlBtnClick();

                        statusBarView.SetRequestControlBtnEnable(false);
                    }
                    else {
                        statusBarView.SetRequestControlBtnEnable(false);
                    }
                }
            }
            else {
                statusBarView.SetRequestControlBtnEnable(true);
            }
            Debug.Log("[PDSStatusBarBaseController][OnPDSContentWindowUiUpdateShareStatus][Leave]");
        }
        #endregion //Utils
        #region Mirror functions
        public virtual void OnOpenMirrorWindowBtnClick()
        {
        }
        public virtual void OnCloseMirrorWindowBtnClick()
        {
        }
        #endregion //Mirror functions
        #region Presentation
        public virtual void OnClosePresentationWindowBtnClick()
        {
        }
        #endregion //Presentation
        public void ForceRemoveCoOwner()
        {
            if (null != coOwnerIcon) {
                // Uses the same path as clicking the co-owner icon's remove button, and does
                // nothing without an icon.
                coOwnerIcon.OnRemoveCoOwnerBtnClick();
            }
        }
        /// <summary>
        /// A local co-owner gives up control when the room's public windows are permanent and
        /// either the room is a personal office or the window type is "pic". Example: permanent,
        /// not an office, type "PIC" gives up control; a non-permanent room never does.
        /// </summary>
        private void OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent(VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent inEvent)
        {
            Debug.Log("[PDSStatusBarBaseController][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent][Enter]");
            if (null == parentUiStackObj || null == parentUiStackObj.MyPublishedContentWindowData) {
                return;
            }
            // Lowercased so the comparison with "pic" ignores case.
            string tempWinType = parentUiStackObj.MyPublishedContentWindowData.contentType.ToLower();
            bool tempIsPermanent = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows;
            bool tempIsPersonalOffice = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice;
            bool tempIsCoOwner = false;
            if (false == String.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.coOwnerIds)) {
                // A substring test on the comma-joined co-owner id string, not a lookup of one
                // list entry.
                tempIsCoOwner = parentUiStackObj.MyPublishedContentWindowData.coOwnerIds.Contains(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
            }
            Debug.Log("[PDSStatusBarBaseController][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent] tempWinType : " + tempWinType + ", tempIsPermanent : " + tempIsPermanent.ToString() + ", tempIsPersonalOffice : " + tempIsPersonalOffice.ToString() + ", tempIsCoOwner : " + tempIsCoOwner.ToString());
            if (true == tempIsCoOwner) {
                bool tempNeedUnRequestControl = false;
                if (true == tempIsPermanent) {
                    if (true == tempIsPersonalOffice) {
                        tempNeedUnRequestControl = true;
                    }
                    else {
                        if ("pic" == tempWinType) {
                            tempNeedUnRequestControl = true;
                        }
                    }
                }
                Debug.Log("[PDSStatusBarBaseController][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent] tempNeedUnRequestControl : " + tempNeedUnRequestControl.ToString());
                if (true == tempNeedUnRequestControl) {
                    OnUnrequestControlBtnClick();
                }
            }
            Debug.Log("[PDSStatusBarBaseController][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent][Leave]");
        }
    }
}
