/*
 * Moves the app from picking a meeting room to being inside it. On entry it starts avatar sync,
 * voice chat and in-room error handling, subscribes to room and connection events, and then
 * creates, joins or join-or-creates the room. A successful join asks for the online-room state.
 * Any failure or disconnect is turned into a localization key and shown two ways: on a spawned
 * dialog board and through an event for the common message menu. Confirming the error disconnects,
 * stops error handling and, in new-lobby mode, clears the session and returns to the lobby landing
 * state, unless isStateExiting shows that ExitState has already run.
 */
using System;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Dialog;
using VRMeeting.Multiplayer;
using VRMeeting.Events.UI;
using SmartLocalization;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.NewLobby;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// Its methods are overrides, so a state machine drives this object through EnterState,
    /// UpdateState and ExitState. All real progress comes from event callbacks registered in
    /// EnterState.
    /// </summary>
    public class VRMeetingRoomConnectionState : IState
    {
        /// <summary>
        /// Holds the error board most recently spawned by OpenErrorMenu. Each call replaces the
        /// reference, so only the latest board can be destroyed by OnConfirmed.
        /// </summary>
        private GameObject commonBoard;
        /// <summary>
        /// Set by ExitState and reset by EnterState. Callbacks that arrive after exit check it and
        /// skip their state change.
        /// </summary>
        private bool isStateExiting = false;

        public override void EnterState()
        {
            // Reset on entry so that an instance entered again after an earlier exit accepts
            // transitions once more.
            isStateExiting = false;

            // Avatar listeners are started before any room request, so they are in place when the
            // join events arrive.
            StartSyncAvatars();

            // Subscribed before the room call below, so a fast success or failure callback is not
            // missed. Each line is matched by a StopListeningEvent with the same handler in
            // ExitState.
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<PlayerJoinRoomFailedEvent>(OnPlayerJoinRoomFailed);
            EventBus.StartListeningEvent<PlayerCreateRoomFailedEvent>(OnPlayerCreateRoomFailed);
            EventBus.StartListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
            EventBus.StartListeningEvent<CommonConfirmMenuClickedEvent>(OnReceiveCommonConfirmMenuClicked);

            VRMeetingVoiceChatManager.instance.StartListeningNetworkManagerEvent();
            VRMeetingVoiceChatManager.instance.StartDetectLocalPlayerSpeak();

            VRMeetingErrorHandlingManager.instance.StartInRoomErrorHandling();
            // In a personal office, only the signed-in creator creates the room. Everyone else
            // only joins, so if the room does not exist yet, the join reports back through
            // PlayerJoinRoomFailedEvent. Other rooms use join-or-create, so whoever arrives first
            // creates it.
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice)
            {
                if (CommonComponent.SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
                {
                    Debug.Log("[VRMeetingRoomConnectionState::CreateMeetingRoom]");
                    CreateMeetingRoom();
                }
                else
                {
                    Debug.Log("[VRMeetingRoomConnectionState::JoinMeetingRoom]");
                    JoinMeetingRoom();
                }
            }
            else
            {
                Debug.Log("[VRMeetingRoomConnectionState::JoinOrCreateMeetingRoom]");
                JoinOrCreatMeetingRoom();
            }
        }

        public override void ExitState()
        {
            // The flag is set before unsubscribing, so any handler still running during exit sees
            // it.
            isStateExiting = true;

            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<PlayerJoinRoomFailedEvent>(OnPlayerJoinRoomFailed);
            EventBus.StopListeningEvent<PlayerCreateRoomFailedEvent>(OnPlayerCreateRoomFailed);
            EventBus.StopListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
            EventBus.StopListeningEvent<CommonConfirmMenuClickedEvent>(OnReceiveCommonConfirmMenuClicked);
        }

        /// <summary>
        /// Intentionally empty: this state advances only through the event handlers.
        /// </summary>
        public override void UpdateState()
        {
        }

        /// <summary>
        /// Builds RoomId + "_" + server location, with the token appended directly if there is one.
        /// For example, "R1", "L" and "T" give "R1_LT". CreateMeetingRoom and
        /// JoinOrCreatMeetingRoom build the same string, which is what lets a creator and the
        /// people joining meet in one room.
        /// </summary>
        private void JoinMeetingRoom()
        {
            string roomId = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            string token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // The explicit ToString gives the same text as the implicit conversion used in the
            // other two builders.
            string fullRoomName = roomId + "_" + CommonComponent.ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation().ToString();
            if (string.IsNullOrEmpty(token))
            {
                Debug.Log("[VRMeetingRoomConnectionState::JoinMeetingRoom] Joining meeting room: " + fullRoomName + " no token");
            }
            else
            {
                Debug.Log("[VRMeetingRoomConnectionState::JoinMeetingRoom] Joining meeting room: " + fullRoomName + " with token");
                fullRoomName += token;
            }
            // A plain join passes no user limit; the limits apply only when a room is created.
            VRMeetingMultiplayerManager.instance.JoinRoom(fullRoomName);
        }

        private void CreateMeetingRoom()
        {
            string roomId = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            string token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            string fullRoomName = roomId + "_" + ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation();
            if (string.IsNullOrEmpty(token))
            {
                Debug.Log("[VRMeetingRoomConnectionState::CreateMeetingRoom] Creating meeting room: " + fullRoomName + " no token");
            }
            else
            {
                Debug.Log("[VRMeetingRoomConnectionState::CreateMeetingRoom] Creating meeting room: " + fullRoomName + " with token");
                fullRoomName += token;
            }

            // maxNumberCanJoin comes from the file-room data. A value of 0 is replaced below, so 0
            // means "use the default".
            int roomUserLimit = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.maxNumberCanJoin;
            Debug.Log("[VRMeetingRoomConnectionState::CreateMeetingRoom] user num limit (if 0, then reset as 32): " + roomUserLimit);
            
            // Only exactly 0 is replaced. For example, 0 becomes 32, while 10 stays 10.
            if (roomUserLimit == 0)
            {
                roomUserLimit = 32;
            }

            // The last argument is the user limit capped at 2. A limit of 32 passes 2, and a limit
            // of 1 passes 1.
            VRMeetingMultiplayerManager.instance.CreateRoom(fullRoomName, true,roomUserLimit,Mathf.Min(2, roomUserLimit));
        }

        /// <summary>
        /// Same name and limit rules as CreateMeetingRoom, but the manager either joins an existing
        /// room or creates it with these settings.
        /// </summary>
        private void JoinOrCreatMeetingRoom()
        {
            string roomId = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            string token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            string fullRoomName = roomId + "_" + ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation();
            if (string.IsNullOrEmpty(token))
            {
                Debug.Log("[VRMeetingRoomConnectionState::JoinOrCreatMeetingRoom] Joining or creating meeting room: " + fullRoomName + " no token");
            }
            else
            {
                Debug.Log("[VRMeetingRoomConnectionState::JoinOrCreatMeetingRoom] Joining or creating meeting room: " + fullRoomName + " with token");
                fullRoomName += token;
            }

            int roomUserLimit = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.maxNumberCanJoin;
            Debug.Log("[VRMeetingRoomConnectionState::JoinOrCreatMeetingRoom] user num limit (if 0, then reset as 32): " + roomUserLimit);
            
            if (roomUserLimit == 0)
            {
                roomUserLimit = 32; 
            }

            VRMeetingMultiplayerManager.instance.JoinOrCreateRoom(fullRoomName, true, roomUserLimit, Mathf.Min(2, roomUserLimit));
        }

        /// <summary>
        /// Starts spawn-location listening for player-joined events and syncing of other players'
        /// avatars. ExitState does not stop either of them.
        /// </summary>
        private void StartSyncAvatars()
        {
            VRMeetingAvatarSpawnLocationManager.instance.StartListeningPlayerJoinedRoomEvents();
            VRMeetingAvatarManager.instance.StartSyncOtherPlayersAvatars();
        }

        /// <summary>
        /// The event's data is not read; any successful join moves the app on.
        /// </summary>
        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent theEvent)
        {
            GotoOnlineRoomState();
        }

        private void GotoOnlineRoomState()
        {
            // Guards against a join that completes after this state has already been left.
            if (isStateExiting == true)
            {
                Debug.LogError("[VRMeetingRoomConnectionState][GotoOnlineRoomState] State is exiting, skip this action.");

                return;
            }

            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(ExtendAppState.MeetingRoom_OnlineRoom));
        }

        private void OnPlayerJoinRoomFailed(PlayerJoinRoomFailedEvent theEvent)
        {
            HandleJoinOrCreateRoomFailed(theEvent.errorCode);
        }

        /// <summary>
        /// The create-failure event's contents are ignored, and it always shows the generic
        /// exception message.
        /// </summary>
        private void OnPlayerCreateRoomFailed(PlayerCreateRoomFailedEvent theEvent)
        {
            HandleJoinOrCreateRoomFailed(NetworkConnectionErrorCode.Exception);
        }

        /// <summary>
        /// A disconnect while connecting is handled exactly like a failed join, using the
        /// disconnect's own error code.
        /// </summary>
        private void OnDisconnectedToServer(DisconnectedToServerEvent theEvent)
        {
            HandleJoinOrCreateRoomFailed(theEvent.errorCode);
        }

        private void HandleJoinOrCreateRoomFailed(NetworkConnectionErrorCode errorCode)
        {
            // A Success code produces no dialog, so a disconnect event carrying Success is
            // silently ignored.
            if (errorCode != NetworkConnectionErrorCode.Success)
            {
                Debug.LogError("[VRMeetingRoomConnectionState][HandleJoinOrCreateRoomFailed] Can not join or create room, pop up dialog.");

                // Default key. Any error code not listed in the switch falls back to the generic
                // exception message.
                string dialogMessageId = "STRING_ErrorHandling_Network_Exception";
                switch (errorCode)
                { 
                    case NetworkConnectionErrorCode.DisconnectByClientTimeout:
                        dialogMessageId = "STRING_ErrorHandling_Network_DisconnectByClientTimeout";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerTimeout:
                        dialogMessageId = "STRING_ErrorHandling_Network_DisconnectByServerTimeout";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerUserLimit:
                        dialogMessageId = "STRING_ErrorHandling_Network_DisconnectByServerUserLimit";
                        break;
                    case NetworkConnectionErrorCode.ExceptionOnConnect:
                        dialogMessageId = "STRING_ErrorHandling_Network_ExceptionOnConnect";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerLogic:
                        dialogMessageId = "STRING_ErrorHandling_Network_DisconnectByServerLogic";
                        break;
                    // These four codes share the generic message on purpose, the same one used as
                    // the default.
                    case NetworkConnectionErrorCode.Exception:
                    case NetworkConnectionErrorCode.DisconnectByServerReasonUnknown:
                    case NetworkConnectionErrorCode.CustomAuthenticationFailed:
                    case NetworkConnectionErrorCode.OperationNotAllowedInCurrentState:
                        dialogMessageId = "STRING_ErrorHandling_Network_Exception";
                        break;
                    case NetworkConnectionErrorCode.InvalidAuthentication:
                        dialogMessageId = "STRING_ErrorHandling_Network_InvalidAuthentication";
                        break;
                    case NetworkConnectionErrorCode.MaxCcuReached:
                        dialogMessageId = "STRING_ErrorHandling_Network_MaxCcuReached";
                        break;
                    case NetworkConnectionErrorCode.InvalidRegion:
                        dialogMessageId = "STRING_ErrorHandling_Network_InvalidRegion";
                        break;
                    case NetworkConnectionErrorCode.SecurityExceptionOnConnect:
                        dialogMessageId = "STRING_ErrorHandling_Network_SecurityExceptionOnConnect";
                        break;
                    case NetworkConnectionErrorCode.InternalReceiveException:
                        dialogMessageId = "STRING_ErrorHandling_Network_InternalReceiveException";
                        break;
                    case NetworkConnectionErrorCode.AuthenticationTicketExpired:
                        dialogMessageId = "STRING_ErrorHandling_Network_AuthenticationTicketExpired";
                        break;
                }

                OpenErrorMenu(dialogMessageId);
            }
        }

        private void OpenErrorMenu(string dialogMessageId)
        {
            // Spawns the board at a fixed world position rotated 180 degrees and scaled by 5.
            // Pressing Confirm on the board runs OnConfirmed directly.
            var prefabCommonMessageBoard = VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard;
            commonBoard = GameObject.Instantiate(prefabCommonMessageBoard, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0, 180f, 0));
            commonBoard.transform.localScale = Vector3.one * 5;
            var commonDailogController = commonBoard.GetComponent<NewLobbyCommonDailogController>();
            // InitCommonDialog runs inside the callback that Open takes. The key is passed as both
            // the localization id and the fallback text, and the cancel callback is null.
            commonDailogController.Open(() => {
                commonDailogController.InitCommonDialog("",
                        "",
                        dialogMessageId,
                        dialogMessageId,
                        "STRING_BtnHint_Confirm",
                        "Confirm",
                        "",
                        "",
                        () => OnConfirmed(),
                        null);

              });

            // Also asks the common message menu to show the same error. Its confirm comes back as
            // CommonConfirmMenuClickedEvent, so either confirm path reaches OnConfirmed.
            EventBus.TriggerEvent(
                                  new OpenCommonMessageMenuEvent(
                                                                 UpdateText("", ""),
                                                                 UpdateText(dialogMessageId, dialogMessageId),
                                                                 dialogMessageId,
                                                                 CommonMessageDlgCanvasController.DlgType.OnlyConfirm,
                                                                 CommonMessageDlgCanvasController.DlgGoal.None,
                                                                 VRMeetingDialogManager.DialogType.Confirm,
                                                                 "STRING_BtnHint_Confirm",
                                                                 "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"
                                                                )
                                 );
        }

        /// <summary>
        /// Looks up a translation and falls back to defaultText when the lookup returns null or
        /// empty. Callers pass the key itself as the fallback, so an untranslated key is shown
        /// as-is.
        /// </summary>
        private string UpdateText(string key, string defaultText)
        {
            string newText = LanguageManager.Instance.GetTextValue(key);
            if (string.IsNullOrEmpty(newText))
            {
                return defaultText;
            }
            return newText;
        }

        /// <summary>
        /// Closes the message menu first, then runs the same confirm handling as the board button.
        /// </summary>
        private void OnReceiveCommonConfirmMenuClicked(CommonConfirmMenuClickedEvent nowEvent)
        {
            Debug.Log("[VRMeetingRoomConnectionState][OnReceiveCommonConfirmMenuClicked].");
            
            EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));

            OnConfirmed();
        }

        /// <summary>
        /// Both confirm paths can reach this method. The IsConnected check keeps a second call from
        /// disconnecting again. Outside new-lobby mode it only disconnects and stops error
        /// handling, and it does not change state.
        /// </summary>
        private void OnConfirmed()
        {
            if (VRMeetingMultiplayerManager.instance.IsConnected() == true)
            {
                VRMeetingMultiplayerManager.instance.DisconnectToServer(true);
                Debug.Log("[VRMeetingRoomConnectionState][OnConfirmed] DisconnectToServer.");
            }
            VRMeetingErrorHandlingManager.instance.StopInRoomErrorHandling();

            if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.NewLobby))
            {
                // Unity's overloaded null check is also false for a destroyed board, so a repeated
                // confirm does not destroy it twice.
                if (commonBoard != null)
                {
                    GameObject.Destroy(commonBoard);
                }

                GotoNewLobbyLandingState();
                Debug.Log("[VRMeetingRoomConnectionState][OnConfirmed] GotoNewLobbyLandingState.");
            }
        }

        private void GotoNewLobbyLandingState()
        {
            // Skips the transition if a confirm arrives after this state has already exited.
            if (isStateExiting == true)
            {
                Debug.LogError("[VRMeetingRoomConnectionState][GotoNewLobbyLandingState] State is exiting, skip this action.");

                return;
            }
            // In non-VR mode, the menu is closed here as well, so it does not stay open over the
            // lobby.
            if (VRSystem.instance.IsNonVRMode == true)
            {
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
            }


            // The session is cleared before the state change, so the lobby landing state starts
            // without the failed room's data.
            VRMeetingDataManager.instance.SessionData.ClearSessionData();
            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(ExtendAppState.NewLobby_LandingState));
        }
    }
}
