/*
 * Connects to the multiplayer server chosen for the current meeting room and decides whether the
 * user may continue into the online lobby. Entry subscribes to connection, lobby, room-list and
 * dialog-confirm events, then joins a lobby: the local server, or for the official server a region
 * picked from the file room's area code. With the room-full check on, a room-list update decides
 * whether to advance. A connection failure or full room opens a 3D error board plus a 2D message
 * menu; confirming either disconnects and may return to the new lobby landing.
 */
using CommonComponent;
using UnityEngine;
//using VRMeeting.Args;
using VRMeeting.Dialog;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
//using VRMeeting.Http;
using VRMeeting.Multiplayer;
using VRMeeting.NewLobby;
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingServerConnectionState : IState
    {
        /// <summary>
        /// The 3D error board currently shown, if any. OpenErrorMenu uses it together with
        /// lastErrorMsgId to drop repeats of the same error.
        /// </summary>
        GameObject commonBoard = null;
        /// <summary>
        /// Passed to SetJoinNativeLobby and read in OnPlayerJoinedLobby. While true, advancing
        /// depends on the room-list check rather than on the lobby join.
        /// </summary>
        bool checkRoomFullBeforeJoinRoom = true;
        /// <summary>
        /// Cleared on entry and set in ExitState. Both transition helpers return early once it is
        /// set, so network events arriving after exit cannot request another state change.
        /// </summary>
        bool isStateExiting = false; //make sure this state only run once.
        /// <summary>
        /// Message id of the last error board opened. DestroyCommonBoard resets it, so the same
        /// error can be shown again afterwards.
        /// </summary>
        string lastErrorMsgId = "";

        public override void EnterState()
        {
            // Reset first, so a re-entered state is not blocked by the flag its previous ExitState
            // set.
            isStateExiting = false;
            EventBus.TriggerEvent(new UIPageInEvent("FTUE_ServerConnection"));

            // Listeners are registered before JoinLobby so that results of the join are handled.
            // ExitState removes the same five.
            EventBus.StartListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
            EventBus.StartListeningEvent<ConnectedToServerEvent>(OnConnectedToServerStatus);
            EventBus.StartListeningEvent<PlayerJoinedLobbyEvent>(OnPlayerJoinedLobby);
            EventBus.StartListeningEvent<RoomListUpdateEvent>(OnRoomListUpdate);
            EventBus.StartListeningEvent<CommonConfirmMenuClickedEvent>(OnReceiveCommonConfirmMenuClicked);

            VRMeetingMultiplayerManager.instance.SetNetworkType(NetworkType.Internet);
            VRMeetingMultiplayerManager.instance.SetJoinNativeLobby(checkRoomFullBeforeJoinRoom);
            // Only the local and official server choices start a connection. Any other value
            // reports a network error and never calls JoinLobby.
            if (VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.CurrentMultiplayerServer == MultiplayerServer.LocalYellowZoneServer)
            {
                VRMeetingMultiplayerManager.instance.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Local, "10.112.12.55", 5055, false, null));
            }
            else if (VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.CurrentMultiplayerServer == MultiplayerServer.OfficialServer)
            {
                Debug.Log("[VRMeetingServerConnectionState][EnterState] Current file server: " + VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.area);
                // Area codes map to server regions. ap02 and cn01 both use the Asia region, and an
                // unrecognised area falls back to USA West, the same as us01.
                switch (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.area)
                {
                    case "us01":
                        VRMeetingMultiplayerManager.instance.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_USA_West, "", 5055, false, null));
                        break;
                    case "ap01":
                        VRMeetingMultiplayerManager.instance.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Japan, "", 5055, false, null));
                        break;
                    case "ap02":
                        VRMeetingMultiplayerManager.instance.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Asia, "", 5055, false, null));
                        break;
                    case "eu01":
                        VRMeetingMultiplayerManager.instance.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Europe, "", 5055, false, null));
                        break;
                    case "cn01":
                        VRMeetingMultiplayerManager.instance.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Asia, "", 5055, false, null));
                        break;
                    default:
                        VRMeetingMultiplayerManager.instance.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_USA_West, "", 5055, false, null));
                        break;
                }
            }
            else
            {
                Debug.LogWarning("[VRMeetingServerConnectionState][EnterState] Multiplayer server is not selected.");
                OpenErrorMenu("STRING_ErrorHandling_Network_Exception");
            }
        }

        public override void ExitState()
        {
            isStateExiting = true;
            DestroyCommonBoard();

            EventBus.StopListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
            EventBus.StopListeningEvent<ConnectedToServerEvent>(OnConnectedToServerStatus);
            EventBus.StopListeningEvent<PlayerJoinedLobbyEvent>(OnPlayerJoinedLobby);
            EventBus.StopListeningEvent<RoomListUpdateEvent>(OnRoomListUpdate);
            EventBus.StopListeningEvent<CommonConfirmMenuClickedEvent>(OnReceiveCommonConfirmMenuClicked);
        }

        public override void UpdateState()
        {
            //empty
        }

        private void GotoOnlineLobbyState()
        {
            // Returns early once ExitState has run, so a late event cannot request the lobby state
            // a second time.
            if(isStateExiting)
            {
                Debug.LogError("[VRMeetingServerConnectionState][GotoOnlineLobbyState] State is exiting, skip this action.");
                return;
            }
            EventBus.TriggerEvent(new StateToChangeEvent(AppState.OnlineLobbyState));
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_ServerConnection"));
        }

        private void GotoNewLobbyLandingState()
        {
            if (isStateExiting)
            {
                Debug.LogError("[VRMeetingServerConnectionState][GotoNewLobbyLandingState] State is exiting, skip this action.");
                return;
            }

            //Close global dialog.
            if (VRSystem.instance.IsNonVRMode)
            {
                // In viewer mode, the global 2D message menu is closed before session data is
                // cleared and the landing state is requested.
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
            }

            // Session data is cleared before the state change, so the landing state does not see
            // the failed room's data.
            VRMeetingDataManager.instance.SessionData.ClearSessionData();
            EventBus.TriggerEvent(new StateToChangeEvent(AppState.NewLobbyLanding));
        }

        private void OnDisconnectedToServer(DisconnectedToServerEvent eventArg)
        {
            // Success is ignored. Any other code is turned into a localisation key for the error
            // dialog.
            if (eventArg.errorCode != NetworkConnectionErrorCode.Success)
            {
                Debug.LogError("[VRMeetingServerConnectionState][OnDisconnectedToServer] Can not connect to multiplayer server, pop up dialog.");
                string messageID = "STRING_ErrorHandling_Network_Exception";
                // Codes without a case keep the generic exception key set above. The same mapping
                // appears in OnConnectedToServerStatus, so the two must be changed together.
                switch(eventArg.errorCode)
                {
                    case NetworkConnectionErrorCode.DisconnectByClientTimeout:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByClientTimeout";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerTimeout:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByServerTimeout";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerUserLimit:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByServerUserLimit";
                        break;
                    case NetworkConnectionErrorCode.ExceptionOnConnect:
                        messageID = "STRING_ErrorHandling_Network_ExceptionOnConnect";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerLogic:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByServerLogic";
                        break;
                    case NetworkConnectionErrorCode.Exception:
                    case NetworkConnectionErrorCode.DisconnectByServerReasonUnknown:
                    case NetworkConnectionErrorCode.CustomAuthenticationFailed:
                    case NetworkConnectionErrorCode.OperationNotAllowedInCurrentState:
                        messageID = "STRING_ErrorHandling_Network_Exception";
                        break;
                    case NetworkConnectionErrorCode.InvalidAuthentication:
                        messageID = "STRING_ErrorHandling_Network_InvalidAuthentication";
                        break;
                    case NetworkConnectionErrorCode.MaxCcuReached:
                        messageID = "STRING_ErrorHandling_Network_MaxCcuReached";
                        break;
                    case NetworkConnectionErrorCode.InvalidRegion:
                        messageID = "STRING_ErrorHandling_Network_InvalidRegion";
                        break;
                    case NetworkConnectionErrorCode.SecurityExceptionOnConnect:
                        messageID = "STRING_ErrorHandling_Network_SecurityExceptionOnConnect";
                        break;
                    case NetworkConnectionErrorCode.InternalReceiveException:
                        messageID = "STRING_ErrorHandling_Network_InternalReceiveException";
                        break;
                    case NetworkConnectionErrorCode.AuthenticationTicketExpired:
                        messageID = "STRING_ErrorHandling_Network_AuthenticationTicketExpired";
                        break;
                }
                OpenErrorMenu(messageID);
            }
        }

        private void OnConnectedToServerStatus(ConnectedToServerEvent eventArg)
        {
            // Same mapping as OnDisconnectedToServer, applied to the result of a connection
            // attempt rather than to a disconnect.
            if (eventArg.result != NetworkConnectionErrorCode.Success)
            {
                Debug.LogError("[VRMeetingServerConnectionState][OnConnectedToServerStatus] Can not connect to multiplayer server, pop up dialog.");
                string messageID = "STRING_ErrorHandling_Network_Exception";
                switch (eventArg.result)
                {
                    case NetworkConnectionErrorCode.DisconnectByClientTimeout:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByClientTimeout";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerTimeout:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByServerTimeout";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerUserLimit:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByServerUserLimit";
                        break;
                    case NetworkConnectionErrorCode.ExceptionOnConnect:
                        messageID = "STRING_ErrorHandling_Network_ExceptionOnConnect";
                        break;
                    case NetworkConnectionErrorCode.DisconnectByServerLogic:
                        messageID = "STRING_ErrorHandling_Network_DisconnectByServerLogic";
                        break;
                    case NetworkConnectionErrorCode.Exception:
                    case NetworkConnectionErrorCode.DisconnectByServerReasonUnknown:
                    case NetworkConnectionErrorCode.CustomAuthenticationFailed:
                    case NetworkConnectionErrorCode.OperationNotAllowedInCurrentState:
                        messageID = "STRING_ErrorHandling_Network_Exception";
                        break;
                    case NetworkConnectionErrorCode.InvalidAuthentication:
                        messageID = "STRING_ErrorHandling_Network_InvalidAuthentication";
                        break;
                    case NetworkConnectionErrorCode.MaxCcuReached:
                        messageID = "STRING_ErrorHandling_Network_MaxCcuReached";
                        break;
                    case NetworkConnectionErrorCode.InvalidRegion:
                        messageID = "STRING_ErrorHandling_Network_InvalidRegion";
                        break;
                    case NetworkConnectionErrorCode.SecurityExceptionOnConnect:
                        messageID = "STRING_ErrorHandling_Network_SecurityExceptionOnConnect";
                        break;
                    case NetworkConnectionErrorCode.InternalReceiveException:
                        messageID = "STRING_ErrorHandling_Network_InternalReceiveException";
                        break;
                    case NetworkConnectionErrorCode.AuthenticationTicketExpired:
                        messageID = "STRING_ErrorHandling_Network_AuthenticationTicketExpired";
                        break;
                }
                OpenErrorMenu(messageID);
            }
        }

        private void OnPlayerJoinedLobby(PlayerJoinedLobbyEvent eventArg)
        {
            // The FTUE finish event is sent on every lobby join, whether or not the state advances
            // from here.
            EventBus.TriggerEvent(new FTUEFinishEvent());
            // With the room-full check on, the move to the lobby waits for OnRoomListUpdate
            // instead.
            if (!checkRoomFullBeforeJoinRoom)
            {
                GotoOnlineLobbyState();
            }
        }
        private void OnRoomListUpdate(RoomListUpdateEvent eventArg)
        {
            // check room full
            string roomId = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId + "_"
                            + ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation();
            // The lookup key is the room id, an underscore, the selected login server location and
            // the file room token. For example, room R1, location us and token abc give R1_usabc.
            // GetRoomUserNumbers finds the room only when this exact string names a listed room.
            roomId += VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            int maxUsers;
            int currentUsers;
            // A false return means no room with that key is listed. A true return fills in
            // maxUsers and currentUsers.
            if (VRMeetingMultiplayerManager.instance.GetRoomUserNumbers(roomId, out maxUsers, out currentUsers))
            {
                Debug.LogErrorFormat("[VRMeetingServerConnectionState][OnRoomListUpdate] Check user number of room {0} (current {1} / max {2}) ", roomId, currentUsers, maxUsers);
                // Strictly fewer users than the limit is required. For example, 4 of 5 continues,
                // while 5 of 5 shows the user-limit error and closes the wait logo.
                if (currentUsers < maxUsers)
                {
                    Debug.Log("[VRMeetingServerConnectionState][OnRoomListUpdate] GotoOnlineLobbyState");
                    GotoOnlineLobbyState();
                }
                else
                {
                    Debug.LogErrorFormat("[VRMeetingServerConnectionState][OnRoomListUpdate] currentUsers > maxUsers");
                    OpenErrorMenu("STRING_ErrorHandling_Network_DisconnectByServerUserLimit");
                    VRMeetingUserLoginManager.instance.CloseWaitMenuLogo();
                }
            }
            else
            {
                // no room found, create one
                Debug.LogErrorFormat("[VRMeetingServerConnectionState][OnRoomListUpdate] Room {0} not found. Continue to create room.", roomId);
                // A room that is not listed is handled the same as one with free seats.
                GotoOnlineLobbyState();
            }
        }

        private void OpenErrorMenu(string dialogMessageId)
        {
            Debug.Log("[VRMeetingServerConnectionState][OpenErrorMenu] MessageID:" + dialogMessageId);

            //note: same issue may trigger more than once, we should keep latest message id for prevent duplicated open dialog menu.
            if (commonBoard != null && lastErrorMsgId == dialogMessageId)
            {
                Debug.LogError("[VRMeetingServerConnectionState][OpenErrorMenu] Detect same message ID, ignore this error. " + dialogMessageId);
                return;
            }
            else
            {
                // Any other message, or the same one once no board exists, is recorded and opens a
                // new board.
                lastErrorMsgId = dialogMessageId;
            }

            GameObject board = VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard;
            // The board is placed at a fixed world position, turned 180 degrees about Y and scaled
            // five times.
            commonBoard = GameObject.Instantiate(board, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0, 180, 0));
            commonBoard.transform.localScale = Vector3.one * 5f;
            var controller = commonBoard.GetComponent<NewLobbyCommonDailogController>();
            const string confirmBtnLan = "STRING_BtnHint_Confirm";
            // InitCommonDialog runs inside Open's callback. Its confirm action is OnConfirmed, the
            // same handler the 2D menu reaches through OnReceiveCommonConfirmMenuClicked.
            controller.Open(() => controller.InitCommonDialog("", "", dialogMessageId, dialogMessageId, confirmBtnLan, "Confirm", "", "", OnConfirmed, null));

            // show a common msg about
            EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(
                UpdateText("", ""),
                UpdateText(dialogMessageId, dialogMessageId),
                dialogMessageId,
                CommonMessageDlgCanvasController.DlgType.OnlyConfirm,
                CommonMessageDlgCanvasController.DlgGoal.None,
                VRMeetingDialogManager.DialogType.Confirm,
                confirmBtnLan,
                "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"));
        }

        private string UpdateText(string key, string defaultText)
        {
            // Looks the key up in SmartLocalization. A missing or empty translation returns the
            // supplied default, so the dialog body falls back to the message id itself.
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            if (string.IsNullOrEmpty(text))
            {
                return defaultText;
            }
            return text;
        }

        private void OnReceiveCommonConfirmMenuClicked(CommonConfirmMenuClickedEvent nowEvent)
        {
            Debug.Log("[VRMeetingServerConnectionState][OnReceiveCommonConfirmMenuClicked]");
            // The 2D menu is closed first and then the shared confirm path runs, so both dialogs
            // end the same way.
            EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
            OnConfirmed();
        }

        private void OnConfirmed()
        {
            Debug.Log("[VRMeetingServerConnectionState][OnConfirmed]");
            // disconnect to multiply server
            if(VRMeetingMultiplayerManager.instance.IsConnected())
            {
                // Only a live connection is dropped, so confirming after a failed connect does not
                // call DisconnectToServer.
                VRMeetingMultiplayerManager.instance.DisconnectToServer(true);
            }

            // Without the NewLobby argument, confirming only disconnects: the board stays and no
            // state change is requested.
            if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.NewLobby))
            {
                DestroyCommonBoard();
                GotoNewLobbyLandingState();
            }
        }

        private void DestroyCommonBoard()
        {
            // Clearing the id lets the same error open a new board later, whether or not a board
            // existed.
            lastErrorMsgId = "";
            if (commonBoard != null)
            {
                // Unity defers Destroy to the end of the current frame, so the board can still be
                // seen until then.
                GameObject.Destroy(commonBoard);
            }
        }
    }
}
