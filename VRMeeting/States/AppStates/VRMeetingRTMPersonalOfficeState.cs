/*
 * Handles the first step of entering a personal office room. The signed-in creator becomes the
 * owner and moves straight to the wait state; anyone else gets a prepare menu from which they ask
 * the owner for entry over an RTM channel handler. The handler prefab is spawned once the menu has
 * opened, and it reports owner presence, user counts, channel join results and the owner's answer
 * through events this state subscribes to. A request dims the menu, shows a wait dialog, invites
 * the owner and starts a 30-second timeout. Acceptance leads to the wait state; refusal, timeout,
 * the owner going offline or a full room close the dialog and restore the menu as far as allowed.
 * The viewer page reaches the same request and back logic, and fetches the handler, through event
 * bus events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using SmartLocalization;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.NewLobby;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Multiplayer;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingRTMPersonalOfficeState : IState {
        /// <summary>
        /// Seconds that RequestTimeoutCouroutine adds up from frame deltas before giving up on an
        /// invite; at 90 frames per second that is about 2700 frames.
        /// </summary>
        private readonly float waitApprovalInterval = 30.0f;
        /// <summary>
        /// One message board object is shared by all four dialogs. It is created on first use and
        /// reused until a send-again on the no-response dialog or ExitState destroys it;
        /// commonDailogController is the component on it, cached on first lookup.
        /// </summary>
        private GameObject dynamicBoardObject;
        private NewLobbyCommonDailogController commonDailogController;
        private GameObject officePreparePrefab;
        private GameObject officePrepareMenu;
        private OfficePrepareMenuController officePrepareMenuController;
        private GameObject rtmHandlerObj;
        /// <summary>
        /// Component found on rtmHandlerObj. The state subscribes to its property-change, channel
        /// and owner-response events, and reads CurUsers, MaxUsers and OwnerStatus from it to
        /// decide whether the request button is enabled.
        /// </summary>
        private UserRole.UserRoleRtmGhostHandler rtmHandler;
        /// <summary>
        /// Holds the latest timeout coroutine; a new request stops the previous one before starting
        /// another, so only one timer runs at a time.
        /// </summary>
        private Coroutine timeOutCouroutine;
        /// <summary>
        /// True while an invite waits for the owner's answer. The timeout loop runs only while it
        /// stays true, so any path that clears it ends the timer at the loop's next check.
        /// </summary>
        private bool isRequesting = false;
        /// <summary>
        /// Guards StopListenEvent, because only the guest path subscribes to the viewer page
        /// events.
        /// </summary>
        private bool isEventListening = false;
        /// <summary>
        /// Set by CheckReachMaxUsers; while it is true, every path that restores the menu after a
        /// dialog keeps the request button disabled.
        /// </summary>
        private bool isRoomFull = false;

        public override void EnterState()
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::EnterState");

            // The room data's creator is compared with the signed-in account. A match makes this
            // user the owner, records that for later, sets the multiplayer capacity from the room
            // data and moves on with no RTM handshake.
            if(SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
            {
                AppFlowUtils.IsLastOfficeOwner = true;

                VRMeetingDataManager.instance.UsersData.Me.IsRoomOwner = true;
                VRMeetingMultiplayerManager.instance.CurrentRoomUserRole = Multiplayer.RoomUserRole.Owner;
                VRMeetingMultiplayerManager.instance.MaxCapacity = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.maxNumberCanJoin;
                GotoWaitState();
            }
            else
            {
                AppFlowUtils.IsLastOfficeOwner = false;

                VRMeetingDataManager.instance.UsersData.Me.IsRoomOwner = false;
                VRMeetingMultiplayerManager.instance.CurrentRoomUserRole = Multiplayer.RoomUserRole.Guest;
                if(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isHost)
                {
                    Debug.LogError("VRMeetingRTMPersonalOfficeState::EnterState Guest should not use host code!");
                }

                // Save office info for rejoin 
                AppFlowUtils.LastOfficeToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                AppFlowUtils.LastOfficeOwner = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.ownerName;
                AppFlowUtils.LastOfficeId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                AppFlowUtils.LastOfficePwd = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.guestCode;

                StartListenEvent();

                CreateOfficePrepareMenu();
            }
 
        }

        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::ExitState");

            // Clearing the flag stops a timeout coroutine that is still running at its next check,
            // before the handler object is destroyed below.
            isRequesting = false;

            StopListenEvent();

            // The handler object, menu and board are destroyed and their references nulled, so the
            // create-if-null checks elsewhere build new ones.
            if (rtmHandlerObj != null)
            {
                UnityEngine.Object.Destroy(rtmHandlerObj);
                rtmHandlerObj = null;
            }

            if (officePrepareMenu != null)
            {
                UnityEngine.Object.Destroy(officePrepareMenu);
                officePrepareMenu = null;
            }

            if (dynamicBoardObject != null)
            {
                UnityEngine.Object.Destroy(dynamicBoardObject);
                dynamicBoardObject = null;
            }
        }

        private void StartListenEvent()
        {
            isEventListening = true;

            EventBus.StartListeningEvent<Events.PersonalOffice.RetrieveOfficeRTMGhostHandlerEvent>(
                OnRetrieveOfficeRTMGhostHandlerEvent);
            EventBus.StartListeningEvent<Events.PersonalOffice.PersonalOfficePrepareSendRequestEvent>(OnPersonalOfficePrepareSendRequestEvent);
            EventBus.StartListeningEvent<Events.PersonalOffice.PersonalOfficePrepareBackEvent>(OnPersonalOfficePrepareBackEvent);
        }

        private void StopListenEvent()
        {
            if (isEventListening)
            {
                EventBus.StopListeningEvent<Events.PersonalOffice.RetrieveOfficeRTMGhostHandlerEvent>(
                    OnRetrieveOfficeRTMGhostHandlerEvent);
                EventBus.StopListeningEvent<Events.PersonalOffice.PersonalOfficePrepareSendRequestEvent>(OnPersonalOfficePrepareSendRequestEvent);
                EventBus.StopListeningEvent<Events.PersonalOffice.PersonalOfficePrepareBackEvent>(OnPersonalOfficePrepareBackEvent);
            }
        }

        private void CreateOfficePrepareMenu()
        {
            //Close WaitMenu's logo and Open Office Prepare menu
            VRMeetingUserLoginManager.instance.CloseWaitMenuLogo();

            // The menu is spawned only once. A later call reuses it, reopens it and reassigns the
            // two button callbacks; because they are assigned rather than added, repeated calls
            // never stack handlers.
            if (officePrepareMenu == null)
            {
                officePreparePrefab =
                    VRMeetingPrefabManager.instance.LobbyPrefab.OfficePrefabsCategory.officePreparePrefab;
                officePrepareMenu = UnityEngine.Object.Instantiate(officePreparePrefab,
                    new Vector3(0.0042f, 1.374f, -2.560f), Quaternion.Euler(0f, 180f, 0f));

                officePrepareMenuController = officePrepareMenu.GetComponent<OfficePrepareMenuController>();
            }

            officePrepareMenuController.Open(OnMenuOpened);
            officePrepareMenuController.OnCancelButtonClickedCallback = OnCancelButtonClicked;
            officePrepareMenuController.OnRequestButtonClickedCallback = OnRequestButtonClicked;
        }

        /// <summary>
        /// Runs as the menu's open callback, so the RTM handler and its channel join start only
        /// after the menu is shown; the result of the join arrives through OnJoinChannelSuccess or
        /// OnJoinChannelFail.
        /// </summary>
        private void OnMenuOpened()
        {
            officePrepareMenuController.Init();

            //JoinRTMChannel
            Debug.Log("[VRMeetingOfficePrepareState][OnMenuOpened]: Start join RTM channel");
            if(rtmHandlerObj == null)
            {
                InstantiateRTMGhostHandler();
            }
        }

        private void OnRequestButtonClicked()
        {
            // Both guards return silently and leave the menu untouched; for example, CurUsers 4
            // with MaxUsers 4 blocks the request. rtmHandler is read here, so this expects
            // OnMenuOpened to have created the handler.
            if(rtmHandler.OwnerStatus == UserRole.OwnerStatus.Offline)
            {
                Debug.Log("[VRMeetingOfficePrepareState][OnRequestButtonClicked] OwnerStatus is offline return");
                return;
            }
            else if(rtmHandler.CurUsers >= rtmHandler.MaxUsers)
            {
                Debug.Log($"[VRMeetingOfficePrepareState][OnRequestButtonClicked] CurUsers is large or equal to MaxUsers return {rtmHandler.CurUsers}, {rtmHandler.MaxUsers}");
                return;
            }

            Debug.Log("Current user is owener? " + SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator));

            // The request and cancel buttons stay disabled and the menu stays at half alpha until
            // a dialog outcome restores them.
            officePrepareMenuController.SetRequestButtonEnabled(false);

            Debug.LogFormat("[VRMeetingOfficePrepareState][OnRequestButtonClicked]: Request to join room, create DB.");

            officePrepareMenuController.SetCancelButtonEnabled(false);
            officePrepareMenuController.SetCanvasGroupAlpha(0.5f);

            // CreateRequestToJoinDB sets isRequesting to true. That has to happen before the
            // timeout coroutine starts, because the coroutine's loop ends at once if the flag is
            // false.
            CreateRequestToJoinDB();

            // Stopping the old coroutine means a resend from the no-response dialog never runs two
            // timers.
            if (timeOutCouroutine != null)
            {
                StopCoroutine(timeOutCouroutine);
            }
            timeOutCouroutine = StartCoroutine(RequestTimeoutCouroutine());
        }

        // The viewer's office page (RTMPersonalOfficeStateCanvasController) raises its request and back buttons.
        private void OnPersonalOfficePrepareSendRequestEvent(Events.PersonalOffice.PersonalOfficePrepareSendRequestEvent theEvent)
        {
            OnRequestButtonClicked();
        }

        private void OnPersonalOfficePrepareBackEvent(Events.PersonalOffice.PersonalOfficePrepareBackEvent theEvent)
        {
            OnCancelButtonClicked();
        }

        private void OnCancelButtonClicked()
        {
           Debug.Log("VRMeetingRTMPersonalOfficeState::OnCancelButtonClicked");

            // The storage server is told about leaving, and the session data is cleared, before
            // the state switches back to the new lobby landing.
            LeaveRoom();

            GotoNewLobbyLandingState();
        }

        private void OnNoResponseDBConfirmClicked()
        {
            // The board is destroyed rather than closed and both references are cleared, so the
            // resend below builds a fresh board for its wait dialog.
            if(commonDailogController != null)
            {
                UnityEngine.Object.Destroy(dynamicBoardObject);
                dynamicBoardObject = null;
                commonDailogController = null;
            }
                
            OnRequestButtonClicked();
        }

        private void OnNoResponseDBCancelClicked()
        {
            if(commonDailogController != null)
            {
                commonDailogController.Close();
            }

            if (officePrepareMenuController != null)
            {
                // After the owner did not answer, the menu returns to full alpha with cancel
                // enabled; the request button stays off if the room was last seen as full.
                officePrepareMenuController.SetRequestButtonEnabled(isRoomFull ? false : true);
                officePrepareMenuController.SetCancelButtonEnabled(true);
                officePrepareMenuController.SetCanvasGroupAlpha(1f);
            }
        }

        private void LeaveRoom()
        {
            InformStorageServerLeaveRoom();
            
            VRMeetingDataManager.instance.SessionData.ClearSessionData();
        }

        private void InformStorageServerLeaveRoom()
        {
            // The room token has to be read here, before LeaveRoom clears the session data. The
            // leave request carries that token and the full app version, and its result is not
            // checked here.
            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();
            
            Session.LeaveContentRoomData leaveRoomData = new Session.LeaveContentRoomData();
            leaveRoomData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            leaveRoomData.version = Version.GetFullVersion();

            webServiceHelper.LeaveFileRoomRequest(leaveRoomData);
        }
        
        /// <summary>
        /// Handles property-change notifications from the RTM handler by comparing the property
        /// name. OwnerStatus updates the shown status and the button, CurUsers and MaxUsers only
        /// re-check capacity, and any other name is just logged.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs evt)
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::OnPropertyChanged " + evt.PropertyName);
            if(rtmHandlerObj == null)
            {
                Debug.LogError("VRMeetingRTMPersonalOfficeState::OnOwnerStatusChanged rtmHandlerObj is null");
                return;
            }

            if(evt.PropertyName == "OwnerStatus")
            {
                officePrepareMenuController.SetOwnerStatus(rtmHandler.OwnerStatus);

                // Going online enables the request button first, and CheckReachMaxUsers may then
                // disable it again if the room is full. Going offline drops any pending invite and
                // disables the button; other statuses only update what is shown.
                if(rtmHandler.OwnerStatus == UserRole.OwnerStatus.Online)
                {
                    officePrepareMenuController.SetRequestButtonEnabled(true);

                    CheckReachMaxUsers();
                }
                else if(rtmHandler.OwnerStatus == UserRole.OwnerStatus.Offline)
                {
                    StopWaitOwnerApproval();

                    officePrepareMenuController.SetRequestButtonEnabled(false);
                }
            }
            else if(evt.PropertyName == "CurUsers" || evt.PropertyName == "MaxUsers")
            {
                Debug.Log($"VRMeetingRTMPersonalOfficeState::OnPropertyChanged {rtmHandler.CurUsers}");

                CheckReachMaxUsers();
            }
        }

        private void CheckReachMaxUsers()
        {
            // With CurUsers 3 and MaxUsers 3 the room counts as full: a pending invite is
            // withdrawn, the button is disabled and the localized full message appears. With 2 of
            // 3 the error text is cleared, and the button is enabled unless the owner is offline.
            if(rtmHandler.CurUsers >= rtmHandler.MaxUsers)
            {
                Debug.Log("VRMeetingRTMPersonalOfficeState::CheckReachMaxUsers stop invite -- reach maxUsers");
                
                StopWaitOwnerApproval();

                officePrepareMenuController.SetRequestButtonEnabled(false);

                string roomIsFull = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_PersonalOffice_RoomisFull");
                officePrepareMenuController.SetErrorText(roomIsFull);
                isRoomFull = true;
            }
            else
            {
                if (rtmHandler.OwnerStatus != UserRole.OwnerStatus.Offline)
                {
                    officePrepareMenuController.SetRequestButtonEnabled(true);
                }

                officePrepareMenuController.SetErrorText("");
                isRoomFull = false;
            }
        }

        private void OnJoinChannelSuccess(object sender, EventArgs args)
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::OnJoinChannelSuccess");

            // The request button stays disabled after joining; OnPropertyChanged or
            // CheckReachMaxUsers enables it once the owner status or user counts change.
            officePrepareMenuController.SetRequestButtonEnabled(false);

            officePrepareMenuController.SetCancelButtonEnabled(true);
            officePrepareMenuController.SetCanvasGroupAlpha(1f);
            officePrepareMenuController.SetLoadingIconActive(false);
            officePrepareMenuController.SetOwnerStatus(rtmHandler.OwnerStatus);  
        }

        private void OnJoinChannelFail(object sender, EventArgs args)
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::OnJoinChannelFail");

            // The failed handler object is destroyed so that a later OnMenuOpened or handler fetch
            // can create a new one. The failure dialog's only button leaves the office.
            if(rtmHandlerObj != null)
            {
                UnityEngine.Object.Destroy(rtmHandlerObj);
                rtmHandlerObj = null;
            }

            officePrepareMenuController.SetLoadingIconActive(false);

            CreateJoinChannelFailDB();
        }

        private void OnOwnerAccepted(object sender, EventArgs args)
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::OnOwnerAccepted");

            // Events that arrive after the handler object was destroyed are ignored. On acceptance
            // the wait dialog is closed and the guest moves to the same wait state an owner
            // reaches directly.
            if(rtmHandlerObj == null)
            {
                Debug.LogError("VRMeetingRTMPersonalOfficeState::OnOwnerAccepted rtmHandlerObj is null");
                return;
            }

            //Close wait owner approve DB
            commonDailogController?.Close();

            GotoWaitState();
        }

        private void OnOwnerCanceled(object sender, UserRole.OwnerResponse reason)
        {
            Debug.Log($"VRMeetingRTMPersonalOfficeState::OnOwnerCanceled {reason}");

            if(rtmHandlerObj == null)
            {
                Debug.LogError("VRMeetingRTMPersonalOfficeState::OnOwnerCanceled rtmHandlerObj is null");
                return;
            }

            // Clearing isRequesting ends the timeout loop, the invite is withdrawn, and the menu
            // stays dimmed with both buttons off. Only a UserRefused reason opens the denied
            // dialog, whose confirm restores the menu.
            isRequesting = false;

            rtmHandler.CancelInvite();

            officePrepareMenuController.SetRequestButtonEnabled(false);

            officePrepareMenuController.SetCancelButtonEnabled(false);
            officePrepareMenuController.SetCanvasGroupAlpha(0.5f);

            if(reason == UserRole.OwnerResponse.UserRefused)
            {
                CreateRequestDeniedDB();
            }
        }

        /// <summary>
        /// Returns the localized value for the key; when the lookup gives null or empty text, it
        /// returns defaultText, such as "TBD_Title", instead.
        /// </summary>
        private string UpdateText(string key, string defaultText)
        {
            string text = LanguageManager.Instance.GetTextValue(key);
            if(!String.IsNullOrEmpty(text))
            {
                return text;
            }
            else
            {
                return defaultText;
            }
        }

        /// <summary>
        /// Shared by the wait dialog's stop button, the owner going offline and a full room. It
        /// closes any open dialog, restores the menu unless the room is full, clears the request
        /// flag and withdraws the invite.
        /// </summary>
        private void StopWaitOwnerApproval()
        {
            if(commonDailogController != null)
            {
                commonDailogController.Close();
            }

            if (officePrepareMenuController != null)
            {
                officePrepareMenuController.SetRequestButtonEnabled(isRoomFull ? false : true);

                officePrepareMenuController.SetCancelButtonEnabled(true);
                officePrepareMenuController.SetCanvasGroupAlpha(1f);
            }

            isRequesting = false;

            rtmHandler.CancelInvite();
        }

        private void OnDeniedConfirmClicked()
        {
            commonDailogController.Close();

            officePrepareMenuController.SetRequestButtonEnabled(isRoomFull ? false : true);
            officePrepareMenuController.SetCancelButtonEnabled(true);
            officePrepareMenuController.SetCanvasGroupAlpha(1f);

            // CheckReachMaxUsers runs after the menu is restored, so the button and error text
            // follow the current user counts rather than the isRoomFull value from before.
            CheckReachMaxUsers();
        }

        private void InstantiateRTMGhostHandler()
        {
            // Callbacks are subscribed only here, once per new handler object, so a handler
            // recreated after a failed join gets its own set of subscriptions.
            if(rtmHandlerObj == null)
            {
                Debug.Log("VRMeetingRTMPersonalOfficeState::InstantiateRTMGhostHandler");

                GameObject prefab = VRMeetingPrefabManager.instance.LobbyPrefab.OfficePrefabsCategory.officeRtmGhostHandlerPrefab;
                rtmHandlerObj = UnityEngine.Object.Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.identity);
                rtmHandler = rtmHandlerObj.GetComponent<VRMeeting.UserRole.UserRoleRtmGhostHandler>();
                rtmHandler.PropertyChanged += OnPropertyChanged;
                rtmHandler.OnJoinedChannelSuccess += OnJoinChannelSuccess;
                rtmHandler.OnJoinedChannelFail += OnJoinChannelFail;
                rtmHandler.OnOwnerAccepted += OnOwnerAccepted;
                rtmHandler.OnOwnerCanceledOrFail += OnOwnerCanceled;
            }
        }

        private void OnRetrieveOfficeRTMGhostHandlerEvent(Events.PersonalOffice.RetrieveOfficeRTMGhostHandlerEvent theEvent)
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::OnRetrieveOfficeRTMGhostHandlerEvent");

            // If the viewer page asks before the menu has opened, the handler is created on
            // demand. The reply event then carries it, so both sides share one handler.
            if(rtmHandler == null)
            {
                InstantiateRTMGhostHandler();
            }

            EventBus.TriggerEvent(new Events.PersonalOffice.ReturnOfficeRTMGhostHandlerEvent(rtmHandler));
        }

        private void GotoNewLobbyLandingState()
        {
            EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(VRMeetingState.NewLOBBY_LANDING));
        }

        private void GotoWaitState()
        {
            EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(VRMeetingState.WAIT));
        }

        //WaitApproveDialogs
        private IEnumerator RequestTimeoutCouroutine()
        {
            float timer = 0f;

            // Each pass yields first and then adds that frame's delta time. The flag is re-checked
            // every frame, so clearing isRequesting elsewhere ends the loop without the timeout
            // dialog; at 30 seconds the loop closes the wait dialog, withdraws the invite and
            // shows the no-response dialog.
            while(isRequesting)
            {
                yield return null;

                timer += Time.deltaTime;
                if(timer >= waitApprovalInterval)
                {
                    if(commonDailogController != null)
                    {
                        commonDailogController.Close();
                    }

                    isRequesting = false;

                    rtmHandler.CancelInvite();

                    CreatRequestTimeoutDB();
                    break;
                }
            }
        }

        private void CreateRequestToJoinDB()
        {
            // The board is placed in front of the menu at five times its scale; the other three
            // dialog builders use the same placement.
            if(dynamicBoardObject == null)
            {
                dynamicBoardObject = UnityEngine.Object.Instantiate(
                    VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard,
                    new Vector3(0.0042f, 1.374f, -2.187f),
                    Quaternion.Euler(0f, 180f, 0f));
                dynamicBoardObject.transform.localScale = Vector3.one * 5;
            }

            if(commonDailogController == null)
            {
                commonDailogController = dynamicBoardObject.GetComponent<NewLobbyCommonDailogController>();
            }

            // InitCommonDialog runs in the open callback with localization keys and fallback
            // texts; the stop button calls StopWaitOwnerApproval.
            commonDailogController.Open(() => 
            {
                commonDailogController.InitCommonDialog(
                    "STRING_MessageMenu_Title_PersonalOffice_WaitApprove",
                    "TBD_Title",
                    "STRING_MessageMenu_Message_PersonalOffice_WaitApprove",
                    "TBD_Message",
                    "STRING_MessageMenu_Btn_Stop",
                    "TBD_Btn",
                    "",
                    "",
                    StopWaitOwnerApproval
                );
            });
            commonDailogController.isNotifiedViewer = true;

            // Besides the in-world board, the dialog is raised as an event that carries the
            // already-localized title and message along with the button keys.
            EventBus.TriggerEvent(new Events.UI.OpenCommonMessageMenuEvent(commonDailogController,
                UpdateText("STRING_MessageMenu_Title_PersonalOffice_WaitApprove", "TBD_Title"),
                UpdateText("STRING_MessageMenu_Message_PersonalOffice_WaitApprove", "TBD_Message"),
                "STRING_MessageMenu_Message_PersonalOffice_WaitApprove",
                CommonMessageDlgCanvasController.DlgType.OnlyConfirm,
                CommonMessageDlgCanvasController.DlgGoal.None,
                VRMeetingDialogManager.DialogType.Confirm,
                "STRING_MessageMenu_Btn_Stop",
                "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"
                ));

            // The invite is sent only when the handler is connected, but isRequesting is set
            // either way; without a connection the timeout still runs and ends in the no-response
            // dialog.
            if(rtmHandler.IsConnected())
            {
                rtmHandler.InvitePeer();
            }

            isRequesting = true;
        }

        private void CreateRequestDeniedDB()
        {
            if(dynamicBoardObject == null)
            {
                dynamicBoardObject = UnityEngine.Object.Instantiate(
                    VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard,
                    new Vector3(0.0042f, 1.374f, -2.187f),
                    Quaternion.Euler(0f, 180f, 0f));
                dynamicBoardObject.transform.localScale = Vector3.one * 5;
            }

            if(commonDailogController == null)
            {
                commonDailogController = dynamicBoardObject.GetComponent<NewLobbyCommonDailogController>();
            }

            // Its OK button runs OnDeniedConfirmClicked, which closes the dialog and restores the
            // menu.
            commonDailogController.Open(() => 
            {
                commonDailogController.InitCommonDialog(
                    "STRING_MessageMenu_Title_PersonalOffice_RejectRequest",
                    "TBD_Title",
                    "STRING_MessageMenu_Message_PersonalOffice_RejectRequest",
                    "TBD_Content",
                    "STRING_MessageMenu_Btn_OK",
                    "TBD_Btn",
                    "",
                    "",
                    OnDeniedConfirmClicked
                );
            });
            commonDailogController.isNotifiedViewer = true;

            EventBus.TriggerEvent(new Events.UI.OpenCommonMessageMenuEvent(commonDailogController,
                UpdateText("STRING_MessageMenu_Title_PersonalOffice_RejectRequest", "TBD_Title"),
                UpdateText("STRING_MessageMenu_Message_PersonalOffice_RejectRequest", "TBD_Content"),
                "STRING_MessageMenu_Message_PersonalOffice_RejectRequest",
                CommonMessageDlgCanvasController.DlgType.OnlyConfirm,
                CommonMessageDlgCanvasController.DlgGoal.None,
                VRMeetingDialogManager.DialogType.Confirm,
                "STRING_MessageMenu_Btn_OK",
                "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"
                ));
        }

        private void CreateJoinChannelFailDB()
        {
            if(dynamicBoardObject == null)
            {
                dynamicBoardObject = UnityEngine.Object.Instantiate(
                    VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard,
                    new Vector3(0.0042f, 1.374f, -2.187f),
                    Quaternion.Euler(0f, 180f, 0f));
                dynamicBoardObject.transform.localScale = Vector3.one * 5;
            }

            if(commonDailogController == null)
            {
                commonDailogController = dynamicBoardObject.GetComponent<NewLobbyCommonDailogController>();
            }

            commonDailogController.Open(() => 
            {
                // Unlike the other dialogs, this one has no message key, only a fixed fallback
                // text. OK runs OnCancelButtonClicked, so a failed join ends with leaving the
                // office and returning to the new lobby landing.
                commonDailogController.InitCommonDialog(
                    "STRING_MessageMenu_Title_PersonalOffice_EnterFail",
                    "TBD_Title",
                    "",
                    "Join Channel Failed",
                    "STRING_MessageMenu_Btn_OK",
                    "TBD_Btn",
                    "",
                    "",
                    OnCancelButtonClicked
                );
            });
            commonDailogController.isNotifiedViewer = true;

            EventBus.TriggerEvent(new Events.UI.OpenCommonMessageMenuEvent(commonDailogController,
                UpdateText("STRING_MessageMenu_Title_PersonalOffice_EnterFail", "TBD_Title"),
                UpdateText("", "Join Channel Failed"),
                "",
                CommonMessageDlgCanvasController.DlgType.OnlyConfirm,
                CommonMessageDlgCanvasController.DlgGoal.None,
                VRMeetingDialogManager.DialogType.Confirm,
                "STRING_MessageMenu_Btn_OK",
                "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"
                ));
        }

        private void CreatRequestTimeoutDB()
        {
            if(dynamicBoardObject == null)
            {
                dynamicBoardObject = UnityEngine.Object.Instantiate(
                    VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard,
                    new Vector3(0.0042f, 1.374f, -2.187f),
                    Quaternion.Euler(0f, 180f, 0f));
                dynamicBoardObject.transform.localScale = Vector3.one * 5;
            }

            if(commonDailogController == null)
            {
                commonDailogController = dynamicBoardObject.GetComponent<NewLobbyCommonDailogController>();
            }

            // This is the only two-button dialog. Send-again runs OnNoResponseDBConfirmClicked,
            // which rebuilds the board and repeats the request, and quit runs
            // OnNoResponseDBCancelClicked, which restores the menu.
            commonDailogController.Open(() => 
            {
                commonDailogController.InitCommonDialog(
                    "STRING_MessageMenu_Title_PersonalOffice_NoResponse",
                    "TBD_Title",
                    "STRING_MessageMenu_Message_PersonalOffice_NoResponse",
                    "TBD_Content",
                    "STRING_MessageMenu_Btn_SendAgain",
                    "TBD_Btn",
                    "STRING_MessageMenu_Button_Quit",
                    "TBD_Btn",
                    OnNoResponseDBConfirmClicked,
                    OnNoResponseDBCancelClicked
                );
            });
            commonDailogController.isNotifiedViewer = true;

            EventBus.TriggerEvent(new Events.UI.OpenCommonMessageMenuEvent(commonDailogController,
                UpdateText("STRING_MessageMenu_Title_PersonalOffice_NoResponse", "TBD_Title"),
                UpdateText("STRING_MessageMenu_Message_PersonalOffice_NoResponse", "TBD_Content"),
                "STRING_MessageMenu_Message_PersonalOffice_NoResponse",
                CommonMessageDlgCanvasController.DlgType.ConfirmCancel,
                CommonMessageDlgCanvasController.DlgGoal.None,
                VRMeetingDialogManager.DialogType.ConfirmCancel,
                "STRING_MessageMenu_Btn_SendAgain",
                "STRING_MessageMenu_Button_Quit"
                ));
        }

    }
}
