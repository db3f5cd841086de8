/*
 * Base behaviour for a content window that can sit in a stack: it wraps a status bar controller
 * and a view, tracks publish, focus and un-publish state, and keeps an optional shared data record
 * in step with the window's transform. The owner id in that record, compared with the local user's
 * profile id, decides which status bar layout SetupOwnerButtons builds, so the record must be
 * supplied through SetupPublishedContentWindowData before SetupStatusBar runs. Scaling keeps an
 * anchor point fixed and writes the new pose back to the record. The request-control popups are
 * created the first time they are shown, as children of the window, and reused after that.
 */
using UnityEngine;
using UnityEngine.Events;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Multiplayer;
using VRMeeting.Events.PDS.UI;
using CommonComponent;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Data;

namespace VRMeeting.PDS.UI
{
    public partial class PDSUiStackObj : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned: publishing style, owner layout, dragging and scaling all use it
        /// without a null check.
        /// </summary>
        [SerializeField] protected PDSStatusBarBaseController statusBar;
        /// <summary>
        /// Optional; every call into the view is skipped when it is unassigned.
        /// </summary>
        [SerializeField] protected PDSUiStackObjView uiView;


        /// <summary>
        /// Set by SetupDeviceRef; while it is null, SearchUiInWhichStack on this window returns
        /// null.
        /// </summary>
        private PDSStackUiDevice stackUiDeviceRef;

        /// <summary>
        /// Popup that asks the local user to answer another user's control request; created on
        /// first show and reused after that.
        /// </summary>
        private PDSRequestWindowControlUiController requestControlUi;
        /// <summary>
        /// Popup shown while the local user's own control request is pending; created on first show
        /// and reused after that.
        /// </summary>
        private PDSWaitingRequestWindowControlUiController waitingRequestControllerUi;

        private bool isPublished;


        /// <summary>
        /// Shared record of the published window; when it is null, transform recording and scale
        /// events are skipped and the owner layout only logs an error.
        /// </summary>
        [System.NonSerialized] public PublishedContentWindowData myPublishedContentWindowData;

        private bool isFocus;

        private bool isUnPublishing;

        /// <summary>
        /// Only one focus listener is held; registering again replaces the previous one.
        /// </summary>
        private UnityAction<bool> setFocusCallback;

        /// <summary>
        /// Set in OnDestroy so code that still holds this reference can tell the window is gone.
        /// </summary>
        private bool isDestroyed;

        public PDSStatusBarBaseController StatusBar {
            get { return statusBar; }
        }

        /// <summary>
        /// Setting restyles the status bar background and buttons to the published or private look,
        /// but only while uiView is assigned; the getter just returns the stored value.
        /// </summary>
        public bool IsPublished
        {
            set {
                isPublished = value;

                if (null != uiView)
                {
                    if (isPublished)
                    {
                        statusBar.StatusBarView.ChangeBgToPublishedStyle();
                        statusBar.StatusBarView.ChangeBtnToPublishedStyle();
                    }
                    else
                    {
                        statusBar.StatusBarView.ChangeBgToPrivateStyle();
                        statusBar.StatusBarView.ChangeBtnToPrivateStyle();
                    }
                }

            }

            get {
                return isPublished;
            }
        }

        public PublishedContentWindowData MyPublishedContentWindowData {
            get { return myPublishedContentWindowData; }
        }

        public bool IsFocus
        {
            get { return isFocus;  }
            // On each set, the order is: frame, tutorial card button, a PDSSetFocusUiEvent only
            // when gaining focus, then the callback with the new value. Losing focus raises no
            // event but still reaches the callback, and setting true twice raises the event twice.
            set {
                isFocus = value;

                if (null != uiView)
                    uiView.SetFocusFrameActive(isFocus);

                if (null != statusBar)
                    statusBar.ShowOpenTutorialCardBtn(isFocus);

                if (isFocus)
                    CommonComponent.EventBus.TriggerEvent(new PDSSetFocusUiEvent(this));

                if (null != setFocusCallback)
                    setFocusCallback(isFocus);
            }
        }

        public bool IsUnPublishing {
            get { return isUnPublishing;  }
            set { isUnPublishing = value; }
        }

        public void RegisterSetFocusCallback(UnityAction<bool> inCb)
        {
            setFocusCallback = inCb;
        }

        public virtual void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            myPublishedContentWindowData = inData;
        }

        /// <summary>
        /// Copies world position, world Euler rotation and local scale into the record, and does
        /// nothing when there is no record. Unity reports Euler angles in the 0 to 360 range, so a
        /// rotation of -90 is stored as 270.
        /// </summary>
        public virtual void RecordTransformAndUpdateToPublishedContentWindowData()
        {
            if(null != myPublishedContentWindowData)
            {
                myPublishedContentWindowData.posX = transform.position.x;
                myPublishedContentWindowData.posY = transform.position.y;
                myPublishedContentWindowData.posZ = transform.position.z;

                myPublishedContentWindowData.rotEulerX = transform.rotation.eulerAngles.x;
                myPublishedContentWindowData.rotEulerY = transform.rotation.eulerAngles.y;
                myPublishedContentWindowData.rotEulerZ = transform.rotation.eulerAngles.z;

                myPublishedContentWindowData.scaleX = transform.localScale.x;
                myPublishedContentWindowData.scaleY = transform.localScale.y;
                myPublishedContentWindowData.scaleZ = transform.localScale.z;
            }
        }

        /// <summary>
        /// Moves the window without updating the shared record.
        /// </summary>
        public virtual void UpdateTransform(Vector3 inPos, Quaternion inRot)
        {
            transform.position = inPos;
            transform.rotation = inRot;
        }

        /// <summary>
        /// The event fires only when the window has an owner other than the local user, and carries
        /// the guid, the resulting world scale and the local scale. Changes by the owner and
        /// windows without a record raise nothing.
        /// </summary>
        public virtual void UpdateScale(Vector3 inScale)
        {
            transform.localScale = inScale;

            if (myPublishedContentWindowData != null && !string.IsNullOrEmpty(myPublishedContentWindowData.ownerId)
                && myPublishedContentWindowData.ownerId != VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
            {
                CommonComponent.EventBus.TriggerEvent(
                    new PDSOtherUserChangeUiScaleEvent(myPublishedContentWindowData.guid, 
                    transform.lossyScale, transform.localScale));
            }   
        }

        /// <summary>
        /// Rebuilds the bar for the local user's role. The owner gets the owner buttons, a cast
        /// menu set by the big-screen count, and the un-publish button when the window is published
        /// or its scale is not a preset. For a published window, a non-owner gets: with no
        /// co-owner, a requester bar with request enabled and the presentation window closed; as
        /// co-owner, a control bar without casting and with the un-request button; when someone
        /// else is co-owner, a requester bar with request disabled. A non-owner of an unpublished
        /// window gets a control bar with the owner buttons off.
        /// </summary>
        public virtual void SetupOwnerButtons()
        {
            // Cleared first so a co-owner flag from an earlier call never survives a role change;
            // it also stays cleared when the record is missing.
            statusBar.IsWindowCoOwner = false;

            if (myPublishedContentWindowData != null && !string.IsNullOrEmpty(myPublishedContentWindowData.ownerId))
            {
                if (myPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
                {
                    Debug.Log("[PDSUiStackObj][SetupOwnerButtons] Local client is owner, enable buttons on the status bar");
                    statusBar.SetOwnerControlableBtns(true);
                    statusBar.ShowOwnerVisibleUis(true);
                    statusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();

                    // A scale outside the five presets is treated as big-screen size; for example,
                    // 3.2 puts the bar in cast mode.
                    if (IsSizeAsBigScreen())
                    {
                        Debug.Log("[PDSUiStackObj][SetupOwnerButtons] The window size is for big screen, need to setup the bar status as big screen.");
                        statusBar.SetToCastToBigScreenMode();
                        statusBar.StatusBarView.SwitchToUnPublishBtn();
                    }

                    Debug.Log("[PDSUiStackObj][SetupOwnerButtons] IsPublished : " + IsPublished);

                    if (IsPublished)
                    {
                        statusBar.StatusBarView.SwitchToUnPublishBtn();
                    }
                }
                else
                {
                    Debug.Log("[PDSUiStackObj][SetupOwnerButtons] Local client is NOT owner");

                    if (isPublished)
                    {
                        if (myPublishedContentWindowData.IsCoOwnerEmpty())
                        {
                            statusBar.SetOwnerControlableBtns(false);
                            statusBar.ShowOwnerVisibleUis(false);
                            statusBar.StatusBarView.SwitchToRequesterBar();
                            statusBar.StatusBarView.SetRequestControlBtnEnable(true);
                            statusBar.StatusBarView.SwitchToRequestControlBtn();
                            // The close handler runs first, then the button is set to its open
                            // state, so the bar offers to reopen the presentation.
                            statusBar.OnClosePresentationWindowBtnClick();
                            statusBar.StatusBarView.SwitchToOpenPresentationWindowBtn();
                        }
                        else
                        {
                            if (myPublishedContentWindowData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
                            {
                                Debug.Log("[PDSUiStackObj][SetupOwnerButtons] Local client is co-owner, enable buttons on the status bar");
                                statusBar.SetOwnerControlableBtns(true);
                                statusBar.ShowOwnerVisibleUis(true);
                                statusBar.StatusBarView.SwitchToControlBar();

                                // Co-owner cannot do casting to big screen.
                                statusBar.StatusBarView.ShowCastToBigScreenBtn(false);

                                // Show the un-request control button
                                statusBar.StatusBarView.SetRequestControlBtnEnable(true);
                                statusBar.StatusBarView.SwitchToUnRequestControlBtn();

                                statusBar.IsWindowCoOwner = true;
                                statusBar.StatusBarView.SwitchToOpenPresentationWindowBtn();
                                statusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();
                            }
                            else
                            {
                                Debug.Log("[PDSUiStackObj][SetupOwnerButtons] Local client is NOT owner or co-owner, other user is co-owner, disable buttons on the status bar");
                                statusBar.SetOwnerControlableBtns(false);
                                statusBar.ShowOwnerVisibleUis(false);
                                statusBar.StatusBarView.SwitchToRequesterBar();
                                statusBar.StatusBarView.SetRequestControlBtnEnable(false);
                            }
                        }
                    } else {
                        Debug.LogError("[PDSUiStackObj][SetupOwnerButtons] Local client is NOT owner and this window is not published!");
                        statusBar.StatusBarView.SwitchToControlBar();
                        statusBar.SetOwnerControlableBtns(false);
                        statusBar.ShowOwnerVisibleUis(false);
                        statusBar.StatusBarView.SetRequestControlBtnEnable(false);
                    }

                }
            } else {
                Debug.LogError("[PDSUiStackObj][SetupOwnerButtons] myPublishedContentWindowData is null or owner id is empty");
            }
        }

        public virtual void SetupStatusBar()
        {
            Debug.Log("[PDSUiStackObj][SetupStatusBar][Enter]");
            
            if (myPublishedContentWindowData != null && !string.IsNullOrEmpty(myPublishedContentWindowData.ownerId))
            {
                if (null != statusBar)
                {
                    SetupOwnerButtons();

                    statusBar.StatusBarView.SetOwnerName(myPublishedContentWindowData.ownerName);

                    // The preset is chosen by an exact float match on the stored x scale alone;
                    // any other value, such as 3.0 or 2.0001, selects ONE.
                    switch (myPublishedContentWindowData.scaleX)
                    {
                        case 0.5f:
                            statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.ZERO_POINT_FIVE);
                            break;
                        case 1.0f:
                            statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.ONE);
                            break;
                        case 2.0f:
                            statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.TWO);
                            break;
                        case 4.0f:
                            statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.FOUR);
                            break;
                        case 8.0f:
                            statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.EIGHT);
                            break;
                        default:
                            statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.ONE);
                            break;
                    }

                } else {
                    Debug.LogError("[PDSUiStackObj][SetupStatusBar] This UI has no status bar! UI : " + gameObject.name);
                }
            } else {
                Debug.Log("[PDSUiStackObj][SetupStatusBar] No myPublishedContentWindowData");
                // Without a record or owner id, the bar just shows ratio ONE and no owner layout
                // is built.
                statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.ONE);
            }

            Debug.Log("[PDSUiStackObj][SetupStatusBar][Leave]");
        }


        public bool IsDraggingByOther
        {
            get { return statusBar.IsDraggingByOther; }
            set { statusBar.IsDraggingByOther = value; }
        }

        public void SetEnableDrag(bool inEnable)
        {
            statusBar.SetEnableDrag(inEnable);
        }

        public void SetBlockerActive(bool inActive, bool inWithLoadingCircle = true)
        {
            if (null != uiView)
                uiView.SetBlockerActive(inActive, inWithLoadingCircle);
        }

        public void SetupDeviceRef(PDSStackUiDevice inDevice)
        {
            stackUiDeviceRef = inDevice;
        }

        /// <summary>
        /// Needs SetupDeviceRef first; the lookup passes this window to the device's stack handler.
        /// </summary>
        public PDSUiObjStackData SearchUiInWhichStack()
        {
            if (null != stackUiDeviceRef)
            {
                return stackUiDeviceRef.StackUiHandler.SearchUiInWhichStack(this);
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Scales to a preset while keeping an anchor fixed: normally the status bar position, or
        /// the grab point while dragging. The window is moved onto the anchor, scaled, then pulled
        /// back by the old anchor offset times the x scale ratio. Example: window at (0,0,0), bar
        /// at (0,0.5,0), scale 1 to 2; the window moves to (0,0.5,0), then back by (0,1,0), and
        /// ends at (0,-0.5,0), so the bar offset doubles around the same point.
        /// </summary>
        public virtual void ScaleUiSize(PDSStatusBarBaseView.UiScaleRatio inScale)
        {
            Debug.Log("[PDSUiStackObj][ScaleUiSize] Set to Scale : " + inScale.ToString());
            Vector3 tempOriginalScale = transform.localScale;
            Debug.Log("[PDSUiStackObj][ScaleUiSize] Original scale : " + tempOriginalScale);
            Vector3 tempUiToBarDir = statusBar.transform.position - transform.position;
            Debug.Log("[PDSUiStackObj][ScaleUiSize] status bar world pos : " + statusBar.transform.position.ToString() + ", ui world pos : " + 
                transform.position.ToString() + ", tempUiToBarDir : " + tempUiToBarDir);

            bool tempIsDragging = statusBar.IsDragging();

            Debug.Log("[PDSUiStackObj][ScaleUiSize] tempIsDragging : " + tempIsDragging);

            // While dragging, the grab offset takes the place of the bar offset, so the window
            // scales about the grab point; the scaled offset is handed back at the end so the drag
            // goes on without a jump.
            if(tempIsDragging)
            {
                transform.position = transform.position + statusBar.GetDragGrabPositionOffset();
                tempUiToBarDir = statusBar.GetDragGrabPositionOffset();
            } else {
                transform.position = statusBar.transform.position;
            }

            switch(inScale)
            {
                case PDSStatusBarBaseView.UiScaleRatio.ZERO_POINT_FIVE:
                    transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    break;
                case PDSStatusBarBaseView.UiScaleRatio.TWO:
                    transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                    break;
                case PDSStatusBarBaseView.UiScaleRatio.FOUR:
                    transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);
                    break;
                case PDSStatusBarBaseView.UiScaleRatio.EIGHT:
                    transform.localScale = new Vector3(8.0f, 8.0f, 8.0f);
                    break;
                default:
                    transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    break;
            }

            // The ratio uses x alone; the presets are uniform, so y and z change by the same
            // amount.
            transform.position = transform.position - tempUiToBarDir * (transform.localScale.x / tempOriginalScale.x);

            if(tempIsDragging)
            {
                statusBar.ReAssignDragOffset(tempUiToBarDir * (transform.localScale.x / tempOriginalScale.x));
            }

            // The new pose and scale are written to the record, so it matches the move that
            // scaling caused.
            RecordTransformAndUpdateToPublishedContentWindowData();
        }

        /// <summary>
        /// Casts straight down from the status bar for up to 100 units, against the Teleport layer
        /// only. Returns the hit point, or the bar's own position when nothing is hit.
        /// </summary>
        private Vector3 StatusBarProjectedToGround()
        {
            RaycastHit[] tempRayCastHitArray = new RaycastHit[1] { new RaycastHit() };
            int tempTeleportOnlyMask = 1 << LayerMask.NameToLayer("Teleport");

            if (Physics.RaycastNonAlloc(statusBar.transform.position, -Vector3.up, tempRayCastHitArray, 100, tempTeleportOnlyMask) > 0)
            {
                return tempRayCastHitArray[0].point;
            }
            else {
                return statusBar.transform.position;
            }
        }

        public virtual void OnBtnClickToMakeFocus()
        {
            IsFocus = true;
        }

        public virtual void SetLaserPenColliderActive(bool inActive)
        {
            if (null != uiView)
                uiView.SetLaserPenColliderActive(inActive);
        }

        /// <summary>
        /// Empty in this class; it is virtual so derived windows can supply the behaviour.
        /// </summary>
        public virtual void UpdateContentImageZoomAndMovement(float inX, float inY, float inScaleX, float inScaleY)
        {

        }

        public virtual Transform GetViewerModeCamPivot()
        {
            if (null != uiView)
                return uiView.GetViewerModeCamPivot();

            return null;
        }

        public virtual Camera GetMirrorCamera()
        {
            if (null != uiView)
                return uiView.GetMirrorCamera();

            return null;
        }

        public virtual void SetMirrorCameraActive(bool inActive)
        {
            if (null != uiView)
                uiView.SetMirrorCameraActive(inActive);
        }

        public virtual GameObject GetCurvedBgGameObject()
        {
            if (null != uiView)
                return uiView.GetCurvedBgGameObject();

            return null;
        }

        public virtual void ShowFocusFrame(bool inShow)
        {
            if (null != uiView)
                uiView.ShowFocusFrame(inShow);
        }

        public virtual void SetAllowInnerContentDragging(bool inAllow)
        {

        }

        /// <summary>
        /// Sends only when the record has both a guid and an owner id; the message carries the
        /// window guid, the owner id and the local user's id as the requester.
        /// </summary>
        public virtual void SendRequestControlMessage()
        {
            Debug.Log("[PDSUiStackObj][SendRequestControlMessage][Enter]");

            if (null != MyPublishedContentWindowData && !string.IsNullOrEmpty(MyPublishedContentWindowData.guid) && !string.IsNullOrEmpty(MyPublishedContentWindowData.ownerId))
            {
                Debug.Log("[PDSUiStackObj][SendRequestControlMessage] Window guid : " + MyPublishedContentWindowData.guid + ", owner : " + MyPublishedContentWindowData.ownerId + ", requester id : " +
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id);

                VRMeetingMultiplayerManager.instance.SendPDSRequestControlContentWindowMessage(MyPublishedContentWindowData.guid, MyPublishedContentWindowData.ownerId, 
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
            } else {
                Debug.LogError("[PDSUiStackObj][SendRequestControlMessage] MyPublishedContentWindowData is null, or guid or owner id is empty");
            }

            Debug.Log("[PDSUiStackObj][SendRequestControlMessage][Leave]");
        }

        /// <summary>
        /// Uses the same guard and arguments as SendRequestControlMessage, to withdraw the local
        /// request.
        /// </summary>
        public virtual void SendUnrequestControlMessage()
        {
            Debug.Log("[PDSUiStackObj][SendUnrequestControlMessage][Enter]");

            if (null != MyPublishedContentWindowData && !string.IsNullOrEmpty(MyPublishedContentWindowData.guid) && !string.IsNullOrEmpty(MyPublishedContentWindowData.ownerId))
            {
                Debug.Log("[PDSUiStackObj][SendUnrequestControlMessage] Window guid : " + MyPublishedContentWindowData.guid + ", owner : " + MyPublishedContentWindowData.ownerId + 
                    ", requester id : " +
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id);

                VRMeetingMultiplayerManager.instance.SendPDSUnrequestControlContentWindowMessage(MyPublishedContentWindowData.guid, MyPublishedContentWindowData.ownerId,
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
            }
            else {
                Debug.LogError("[PDSUiStackObj][SendUnrequestControlMessage] MyPublishedContentWindowData is null, or guid or owner id is empty");
            }


            Debug.Log("[PDSUiStackObj][SendUnrequestControlMessage][Leave]");
        }

        public virtual void UpdateRequesterDataToServer(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            
        }

        /// <summary>
        /// The popup is created only on the first show, so hiding it before then does nothing. It
        /// becomes a child at the window's origin with identity rotation and unit scale, so it
        /// takes on the window's scale, and its parent reference is set again on every call.
        /// </summary>
        public virtual void ShowWaitingRequestControlUi(bool inShow)
        {
            Debug.Log("[PDSUiStackObj][ShowWaitingRequestControlUi][Enter] inShow : " + inShow);

            if(inShow && null == waitingRequestControllerUi)
            {
                GameObject tempGo = Instantiate(VRMeetingPrefabManager.instance.InMeetingPrefab.MenuPrefabsCategory.waitingRequestWindowControlUiPrefab, Vector3.zero, Quaternion.identity);

                if (null != tempGo)
                {
                    waitingRequestControllerUi = tempGo.GetComponent<PDSWaitingRequestWindowControlUiController>();

                    tempGo.transform.SetParent(transform);
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localRotation = Quaternion.identity;
                    tempGo.transform.localScale = Vector3.one;
                } else {
                    Debug.LogError("[PDSUiStackObj][ShowWaitingRequestControlUi] Create PDSWaitingRequestWindowControlUiController UI failed");
                }

            }

            if(null != waitingRequestControllerUi)
            {
                waitingRequestControllerUi.SetParentUiRef(this);
                waitingRequestControllerUi.Show(inShow);
            }

            Debug.Log("[PDSUiStackObj][ShowWaitingRequestControlUi][Leave]");
        }

        /// <summary>
        /// Reports the popup's own active flag, or false when it was never created.
        /// </summary>
        public virtual bool IsShowingWaitingRequestControlUi()
        {
            Debug.Log("[PDSUiStackObj][IsShowingWaitingRequestControlUi][Enter]");

            if (null != waitingRequestControllerUi)
            {
                Debug.Log("[PDSUiStackObj][IsShowingWaitingRequestControlUi][Leave] showing : " + waitingRequestControllerUi.gameObject.activeSelf);
                return waitingRequestControllerUi.gameObject.activeSelf;
            } else {
                Debug.Log("[PDSUiStackObj][IsShowingWaitingRequestControlUi][Enter] showing : false");
                return false;
            }
                
        }

        /// <summary>
        /// Acts as a cancel click whenever the popup exists, whether it is visible or not.
        /// </summary>
        public void ForceCancelWaitingRequestControl()
        {
            if(null != waitingRequestControllerUi)
            {
                Debug.Log("[PDSUiStackObj][ForceCancelWaitingRequestControl]");
                waitingRequestControllerUi.OnCancelBtnClick();
            }
        }

        /// <summary>
        /// Works like ShowWaitingRequestControlUi, except that the parent reference is set only at
        /// creation and the requester id is passed on every call, including hides.
        /// </summary>
        public virtual void ShowSomeoneRequestControlUi(bool inShow, string inRequesterId)
        {
            Debug.Log("[PDSUiStackObj][ShowSomeoneRequestControlUi][Enter] inShow : " + inShow + ", inRequesterId : " + inRequesterId);

            if (inShow && null == requestControlUi)
            {
                GameObject tempGo = Instantiate(VRMeetingPrefabManager.instance.MenuPrefabsCategory.requestWindowControlUiPrefab, Vector3.zero, Quaternion.identity);

                if (null != tempGo)
                {
                    requestControlUi = tempGo.GetComponent<PDSRequestWindowControlUiController>();

                    tempGo.transform.SetParent(transform);
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localRotation = Quaternion.identity;
                    tempGo.transform.localScale = Vector3.one;

                    requestControlUi.SetParentUiRef(this);
                } else {
                    Debug.LogError("[PDSUiStackObj][ShowSomeoneRequestControlUi] Create PDSRequestWindowControlUiController UI failed");
                }
                
            }

            if (null != requestControlUi)
            {
                requestControlUi.SetRequesterIdAndShowInfo(inRequesterId);
                requestControlUi.Show(inShow);
            }

            Debug.Log("[PDSUiStackObj][ShowSomeoneRequestControlUi][Leave]");
        }

        public virtual bool IsRequestControlUiShowing()
        {
            if (null != requestControlUi)
                return requestControlUi.gameObject.activeSelf;
            else
                return false;
        }

        /// <summary>
        /// Only an x scale exactly equal to 0.5, 1, 2, 4 or 8 counts as a normal size; anything
        /// else, such as 1.5, counts as big screen.
        /// </summary>
        public bool IsSizeAsBigScreen()
        {
            float tempCurrentScale = transform.localScale.x;

            if (tempCurrentScale == 1.0f || tempCurrentScale == 2.0f || tempCurrentScale == 4.0f || tempCurrentScale == 8.0f || tempCurrentScale == 0.5f)
                return false;

            return true;
        }

        public bool IsDestroyed {
            get { return isDestroyed;  }
        }

        /// <summary>
        /// Overrides in derived windows need to call this base method so that IsDestroyed gets set.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Debug.Log("[PDSUiStackObj][OnDestroy] go : " + gameObject.name + " go id : " + gameObject.GetInstanceID());

            isDestroyed = true;
        }

        /// <summary>
        /// Acts as a reject click only while the request popup is visible.
        /// </summary>
        public void ForceRejectRequestPermissionControl()
        {
            Debug.Log("[PDSUiStackObj][ForceRejectRequestPermissionControl][Enter]");

            if(null != requestControlUi && requestControlUi.gameObject.activeSelf)
            {
                requestControlUi.OnRejectBtnClick();
            }

            Debug.Log("[PDSUiStackObj][ForceRejectRequestPermissionControl][Leave]");
        }

        /// <summary>
        /// Forwards to the status bar only when the record lists at least one co-owner id.
        /// </summary>
        public void ForceRemoveCoOwner(){
            if(!string.IsNullOrEmpty(myPublishedContentWindowData.coOwnerIds))
            {
                statusBar.ForceRemoveCoOwner();
            }
        }

        public void EnableBgInteractBtn(bool inEnable)
        {
            if(null != uiView)
            {
                uiView.EnableBgInteractBtn(inEnable);
            }
        }

    }
}
