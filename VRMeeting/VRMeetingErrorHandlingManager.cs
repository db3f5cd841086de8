/*
 * Turns failure events from the EventBus into one confirmation dialog at a time. Each handler
 * picks a localization key, a priority and a confirm callback, then passes them to
 * StartToPopupNotificationDialog. That method drops a duplicate, queues the request behind a
 * dialog of the same or higher priority, or pushes a less important dialog back into the queue and
 * shows the new one a frame later. currentDialogData records what is on screen, and
 * waitForPopupDialogs holds one first-in, first-out list per priority. Listening runs in two
 * layers: web request errors for the whole session, and room events while the user is in a room.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using CommonComponent;

using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.WebRequest;
using VRMeeting.Events.UerLoginEvent;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.VoiceChat;
using VRMeeting.Events.UI;
using VRMeeting.Events.CloudStorage;

namespace VRMeeting
{
    public class VRMeetingErrorHandlingManager : MonoBehaviour
    {
        #region Singleton
        private static VRMeetingErrorHandlingManager errorHandlingManager;

        public static VRMeetingErrorHandlingManager instance
        {
            get
            {
                // No object is created. When none is active, the error is logged and null is
                // returned.
                if (!errorHandlingManager)
                {
                    errorHandlingManager = FindObjectOfType(typeof(VRMeetingErrorHandlingManager)) as VRMeetingErrorHandlingManager;

                    if (!errorHandlingManager)
                        Debug.LogError("There need to be one active VRMeetingErrorHandlingManager script on a GameObject in your scene.");
                }

                return errorHandlingManager;
            }
        }
        #endregion Singleton

        [SerializeField] private Vector3 confirmMessageMenuPosOffset = Vector3.zero;

        private class DialogData
        {
            /// <summary>
            /// higher priority dialog will show before lower one.
            /// </summary>
            public DialogPriority dialogPriority;
            public string dialogMessageLocalizationKey;
            public string dialogTitleLocalizationKey;
            /// <summary>
            /// If confirmButtonCallback is not null, popup dialog will replace from current scene to next scene when you push confirmButton.
            /// </summary>
            public System.Action confirmButtonCallback;
        }

        /// <summary>
        /// Smaller number is higher priority. dialogPriority must be: 1 <= dialogPriority < priorityBoundary.
        /// </summary>
        private enum DialogPriority : int
        {
            /// <summary>
            /// Marks that no dialog is showing; no shown handler passes it as a request priority.
            /// </summary>
            priorityNone = 0,

            priority1 = 1,
            priority2 = 2,
            priority3 = 3,

            /// <summary>
            /// PopupNextDialog scans from 1 up to, but not including, this value. A priority at or
            /// above it could be queued but would never be shown.
            /// </summary>
            priorityBoundary = 4
        }

        // Queued dialog by priority, to show them in order + timing adjust.
        private Dictionary<DialogPriority, List<DialogData>> waitForPopupDialogs;

        // Popup dialog related. There must have one dialog prefab in VRMeetingPrefabManager.
        private VRMeeting.Menu.CommonConfirmMessageMenuController confirmMessageMenuController;

        // Current setting dialog data.
        private DialogData currentDialogData = new DialogData();

        private void OnEnable()
        {
            // Made anew on every enable, so disabling and re-enabling the component drops any
            // queued dialogs.
            waitForPopupDialogs = new Dictionary<DialogPriority, List<DialogData>>();
        }

        private void OnDestroy()
        {
            // Only the common listeners are dropped here; the in-room ones are dropped by
            // StopInRoomErrorHandling.
            StopListenCommonNetworkEvents();
        }

        #region Management of error handler
        /// <summary>
        /// Should be called when session: GameStateMachine was created.
        /// </summary>
        public void StartGenericErrorHandling()
        {
            StartListenCommonNetworkEvents();
        }

        /// <summary>
        /// Should be called when session: GameStateMachine was destroyed.
        /// </summary>
        public void StopGenericErrorHandling()
        {
            StopListenCommonNetworkEvents();
        }

        /// <summary>
        /// Should be called when state: TenantRoomState was pushed.
        /// </summary>
        public void StartInRoomErrorHandling()
        {
            StartListeningInRoomNetworkEvents();
        }

        /// <summary>
        /// Should be called When state: TenantRoomState was popped.
        /// </summary>
        public void StopInRoomErrorHandling()
        {
            StopListeningInRoomNetworkEvents();

            if (confirmMessageMenuController != null)
            {
                confirmMessageMenuController.Close();
                Destroy(confirmMessageMenuController.gameObject);
                // Cleared so that PopupNotificationDialog instantiates a new menu for the next
                // dialog.
                confirmMessageMenuController = null;
            }

            CleanCurrentDialogData();
            waitForPopupDialogs.Clear();
        }
        #endregion Management of error handler

        #region Common network events
        private void StartListenCommonNetworkEvents()
        {
            // Each listener added here has a matching removal in StopListenCommonNetworkEvents; a
            // new handler must be added to both methods.
            EventBus.StartListeningEvent<WebRequestGenericErrorEvent>(OnWebRequestGenericError);
            EventBus.StartListeningEvent<WebRequestTimeoutErrorEvent>(OnWebRequestTimeoutError);
            EventBus.StartListeningEvent<WebRequestMultipleDeviceLoginErrorEvent>(OnWebRequestMultipleDeviceLoginError);
            EventBus.StartListeningEvent<WebRequestGetRemainingTimeErrorEvent>(OnWebRequestGetRemainingTimeErrorEvent);
        }

        private void StopListenCommonNetworkEvents()
        {
            EventBus.StopListeningEvent<WebRequestGenericErrorEvent>(OnWebRequestGenericError);
            EventBus.StopListeningEvent<WebRequestTimeoutErrorEvent>(OnWebRequestTimeoutError);
            EventBus.StopListeningEvent<WebRequestMultipleDeviceLoginErrorEvent>(OnWebRequestMultipleDeviceLoginError);
            EventBus.StopListeningEvent<WebRequestGetRemainingTimeErrorEvent>(OnWebRequestGetRemainingTimeErrorEvent);
        }
        #endregion Common network events

        #region In room network events
        private void StartListeningInRoomNetworkEvents()
        {
            // Each listener added here has a matching removal in StopListeningInRoomNetworkEvents;
            // a new handler must be added to both methods.
            EventBus.StartListeningEvent<VoiceChatLocalPlayerDisconnectedEvent>(OnVoiceChatLocalPlayerDisconnected);
            EventBus.StartListeningEvent<PlayerJoinRoomFailedEvent>(OnPlayerJoinRoomFailed);
            EventBus.StartListeningEvent<PlayerReJoinRoomFailedEvent>(OnPlayerReJoinRoomFailed);
            EventBus.StartListeningEvent<PlayerCreateRoomFailedEvent>(OnPlayerCreateRoomFailed);
            EventBus.StartListeningEvent<FileRequestErrorEvent>(OnFileRequestError);
            EventBus.StartListeningEvent<PlayerStartReJoiningRoomEvent>(OnPlayerStartReJoiningRoom);
            EventBus.StartListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<RefreshTokenFailedEvent>(OnRefreshTokenFailedEvent);
            EventBus.StartListeningEvent<CloudStorageAccessFalseEvent>(OnCloudStorageAccessFalse);
        }

        private void StopListeningInRoomNetworkEvents()
        {
            EventBus.StopListeningEvent<VoiceChatLocalPlayerDisconnectedEvent>(OnVoiceChatLocalPlayerDisconnected);
            EventBus.StopListeningEvent<PlayerJoinRoomFailedEvent>(OnPlayerJoinRoomFailed);
            EventBus.StopListeningEvent<PlayerReJoinRoomFailedEvent>(OnPlayerReJoinRoomFailed);
            EventBus.StopListeningEvent<PlayerCreateRoomFailedEvent>(OnPlayerCreateRoomFailed);
            EventBus.StopListeningEvent<FileRequestErrorEvent>(OnFileRequestError);
            EventBus.StopListeningEvent<PlayerStartReJoiningRoomEvent>(OnPlayerStartReJoiningRoom);
            EventBus.StopListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<RefreshTokenFailedEvent>(OnRefreshTokenFailedEvent);
            EventBus.StopListeningEvent<CloudStorageAccessFalseEvent>(OnCloudStorageAccessFalse);
        }

        private void OnVoiceChatLocalPlayerDisconnected(VoiceChatLocalPlayerDisconnectedEvent eventArg)
        {
            Debug.LogWarning("[VRMeetingErrorHandlingManager][OnVoiceChatLocalPlayerDisconnected] Cause: " + eventArg.disconnectedCause);

            string errorMsgLocalizationKey = string.Empty;
            // Each cause maps to its own message. A cause not listed falls back to the generic
            // voice exception text.
            switch (eventArg.disconnectedCause)
            {
                case VoiceChatDisconnectedCause.DisconnectByServerUserLimit:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_DisconnectByServerUserLimit";
                    break;

                case VoiceChatDisconnectedCause.ExceptionOnConnect:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_ExceptionOnConnect";
                    break;

                case VoiceChatDisconnectedCause.DisconnectByServer:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_DisconnectByServer";
                    break;

                case VoiceChatDisconnectedCause.TimeoutDisconnect:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_TimeoutDisconnect";
                    break;

                case VoiceChatDisconnectedCause.Exception:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_Exception";
                    break;

                case VoiceChatDisconnectedCause.InvalidAuthentication:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_InvalidAuthentication";
                    break;

                case VoiceChatDisconnectedCause.MaxCcuReached:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_MaxCcuReached";
                    break;

                case VoiceChatDisconnectedCause.InvalidRegion:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_InvalidRegion";
                    break;

                case VoiceChatDisconnectedCause.OperationNotAllowedInCurrentState:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_OperationNotAllowedInCurrentState";
                    break;

                case VoiceChatDisconnectedCause.CustomAuthenticationFailed:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_CustomAuthenticationFailed";
                    break;

                case VoiceChatDisconnectedCause.DisconnectByServerLogic:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_DisconnectByServerLogic";
                    break;

                case VoiceChatDisconnectedCause.AuthenticationTicketExpired:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_AuthenticationTicketExpired";
                    break;

                case VoiceChatDisconnectedCause.None:
                    // A None cause is logged and shows no dialog.
                    Debug.LogWarning("[VRMeetingErrorHandlingManager][OnVoiceChatLocalPlayerDisconnected] Unexpected disconnection cause: None.");
                    return;

                default:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Voice_Exception";
                    break;
            }

            // Priority1 puts this ahead of a timeout or cloud storage dialog. Confirming leaves
            // the room through GotoRoomDisconnectionState.
            StartToPopupNotificationDialog(DialogPriority.priority1, errorMsgLocalizationKey, OnNoVoiceConnectionDialogConfirmed);
        }

        private void OnRefreshTokenFailedEvent(RefreshTokenFailedEvent eventArg)
        {
            Debug.Log("[VRMeetingErrorHandlingManager][OnRefreshTokenFailedEvent] Refresh token failed, pop up failed dialog");
            StartToPopupNotificationDialog(DialogPriority.priority1, "STRING_ErrorHandling_UserLogin_RefreshTokenFailed", OnRefreshTokenFailedDialogConfirmed);
        }

        private void OnRefreshTokenFailedDialogConfirmed()
        {
            // Runs from the dialog's confirm button, so the menu exists here. Close gets
            // CleanCurrentDialogData instead of PopupNextDialog, so queued dialogs are not shown
            // after this one.
            BackdropUiManager.instance.HideBackdropUi();
            EventBus.TriggerEvent(new LeaveRoomCauseEvent(LeaveRoomCauseEvent.LeaveRoomCause.NeedReLogin));
            confirmMessageMenuController.Close(CleanCurrentDialogData);
            EventBus.TriggerEvent(new RefreshTokenFailedDialogConfirmedEvent());
        }

        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent eventArg)
        {
            Debug.Log("[VRMeetingErrorHandlingManager][OnPlayerJoinedRoom] Rejoin room successfully. Close timeout dialog.");
            // Both the showing and the queued timeout dialog are removed, since either may exist
            // depending on what was on screen when the timeout was raised.
            RemovePopupNotificationDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");

            // Remove the queue dialog if exist
            RemoveQueuedDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");
        }

        private void OnPlayerJoinRoomFailed(PlayerJoinRoomFailedEvent eventArg)
        {
            Debug.LogWarning("[VRMeetingErrorHandlingManager][OnPlayerJoinRoomFailed] Error code: " + eventArg.errorCode + ". Close timeout dialog.");

            string errorMsgLocalizationKey = string.Empty;
            // Only GameFull and Exception produce a dialog. Any other code returns without
            // touching the timeout dialog.
            switch (eventArg.errorCode)
            {
                case NetworkConnectionErrorCode.GameFull:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_DisconnectByServerUserLimit";
                    break;

                case NetworkConnectionErrorCode.Exception:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_Exception";
                    break;

                default:
                    break;
            }

            if (!string.IsNullOrEmpty(errorMsgLocalizationKey))
            {
                // The timeout dialog is removed first so it does not come back. If it were still
                // showing, the priority1 dialog would push it into the queue, and PopupNextDialog
                // would show it again later.
                RemovePopupNotificationDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");

                // Remove the queue dialog if exist
                RemoveQueuedDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");

                StartToPopupNotificationDialog(DialogPriority.priority1, errorMsgLocalizationKey, OnNoInternetDialogConfirmed);
                return;
            }
        }

        private void OnPlayerStartReJoiningRoom(PlayerStartReJoiningRoomEvent eventArg)
        {
            // Example: after a device resume, retryCount 1 shows nothing and 2 shows the dialog;
            // otherwise the first retry shows it. Later retries with the same key are dropped by
            // the duplicate check in StartToPopupNotificationDialog.
            int triggerMinimumRetryCount = eventArg.isDeviceResume ? 2 : 1;
            if (eventArg.retryCount >= triggerMinimumRetryCount)
            {
                Debug.Log("[VRMeetingErrorHandlingManager][OnPlayerStartReJoiningRoom] Pop up timeout dialog.");
                // Confirming this dialog only closes it and moves on to the next queued dialog.
                StartToPopupNotificationDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout", OnDialogConfirmed);
            }
        }

        private void OnPlayerReJoinedRoom(PlayerReJoinedRoomEvent eventArg)
        {
            Debug.Log("[VRMeetingErrorHandlingManager][OnPlayerReJoinedRoom] Rejoin room successfully. Close timeout dialog.");
            RemovePopupNotificationDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");

            // Remove the queue dialog if exist
            RemoveQueuedDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");
        }

        private void OnPlayerReJoinRoomFailed(PlayerReJoinRoomFailedEvent eventArg)
        {
            Debug.LogWarning("[VRMeetingErrorHandlingManager][OnPlayerReJoinRoomFailed] Error code: " + eventArg.cause + ". Close timeout dialog.");

            string errorMsgLocalizationKey = string.Empty;
            // Each cause picks a message. A cause not listed falls back to the generic network
            // exception text.
            switch (eventArg.cause)
            {
                case NetworkConnectionErrorCode.DisconnectByClientTimeout:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_DisconnectByClientTimeout";
                    break;

                case NetworkConnectionErrorCode.DisconnectByServerTimeout:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_DisconnectByServerTimeout";
                    break;

                case NetworkConnectionErrorCode.DisconnectByServerUserLimit:
                case NetworkConnectionErrorCode.GameFull:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_DisconnectByServerUserLimit";
                    break;

                case NetworkConnectionErrorCode.ExceptionOnConnect:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_ExceptionOnConnect";
                    break;

                case NetworkConnectionErrorCode.DisconnectByServerLogic:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_DisconnectByServerLogic";
                    break;

                case NetworkConnectionErrorCode.InvalidAuthentication:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_InvalidAuthentication";
                    break;

                case NetworkConnectionErrorCode.MaxCcuReached:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_MaxCcuReached";
                    break;

                case NetworkConnectionErrorCode.InvalidRegion:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_InvalidRegion";
                    break;

                case NetworkConnectionErrorCode.SecurityExceptionOnConnect:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_SecurityExceptionOnConnect";
                    break;

                case NetworkConnectionErrorCode.InternalReceiveException:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_InternalReceiveException";
                    break;

                case NetworkConnectionErrorCode.AuthenticationTicketExpired:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_AuthenticationTicketExpired";
                    break;

                case NetworkConnectionErrorCode.Exception:
                case NetworkConnectionErrorCode.DisconnectByServerReasonUnknown:
                case NetworkConnectionErrorCode.CustomAuthenticationFailed:
                case NetworkConnectionErrorCode.OperationNotAllowedInCurrentState:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_Exception";
                    break;

                case NetworkConnectionErrorCode.Success:
                    // A Success cause is logged and returns before the timeout dialog is touched.
                    Debug.LogWarning("[VRMeetingErrorHandlingManager][OnPlayerReJoinRoomFailed] Unexpected error code: Success.");
                    return;

                default:
                    errorMsgLocalizationKey = "STRING_ErrorHandling_Network_Exception";
                    break;
            }

            RemovePopupNotificationDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");

            // Remove the queue dialog if exist
            RemoveQueuedDialog(DialogPriority.priority2, "STRING_ErrorHandling_Network_Timeout");

            // Confirming raises the Disconnect leave cause and moves to the room disconnected
            // state.
            StartToPopupNotificationDialog(DialogPriority.priority1, errorMsgLocalizationKey, OnNoInternetDialogConfirmed);
        }

        private void OnPlayerCreateRoomFailed(PlayerCreateRoomFailedEvent eventArg)
        {
        }

        private void OnFileRequestError(FileRequestErrorEvent eventArg)
        {
            // The event's text is itself used as the message localization key; an empty one shows
            // nothing.
            if (!string.IsNullOrEmpty(eventArg.msg))
            {
                StartToPopupNotificationDialog(DialogPriority.priority1, eventArg.msg, OnDialogConfirmed);
                return;
            }
        }

        private void OnCloudStorageAccessFalse(CloudStorageAccessFalseEvent eventArg)
        {
            // Without VR, the dialog is skipped and the confirmed event goes out at once, so
            // listeners carry on as if the user had confirmed.
            if (VRSystem.instance.IsNonVRMode)
            {
                EventBus.TriggerEvent(new CloudStorageAccessFalseConfirmedEvent());
                return;
            }

            // Priority3 is the lowest, so this dialog waits behind every other error and is pushed
            // aside by any of them.
            StartToPopupNotificationDialog(DialogPriority.priority3, "STRING_ErrorHandling_CloudStorageAccessFalse", OnCloudStorageAccessFalseDialogConfirmed);
        }

        #region web request error handling
        private void OnWebRequestGenericError(WebRequestGenericErrorEvent inEvent)
        {
            StartToPopupNotificationDialog(DialogPriority.priority1, "STRING_ErrorHandling_WebRequestGenericError", OnWebRequestGenericErrorConfirmed);
        }

        private void OnWebRequestTimeoutError(WebRequestTimeoutErrorEvent inEvent)
        {
            // The only dialog here with its own title; the others pass the default empty title
            // key.
            StartToPopupNotificationDialog(DialogPriority.priority1, "STRING_ErrorHandling_WebRequestTimeout", OnWebRequestTimeoutErrorConfirmed, "STRING_ErrorHandling_WebRequestTimeout_Title");
        }

        private void OnWebRequestMultipleDeviceLoginError(WebRequestMultipleDeviceLoginErrorEvent inEvent)
        {
            StartToPopupNotificationDialog(DialogPriority.priority1, "STRING_Business_Menu_Content_KickByOtherDevice", OnWebRequestMultipleDeviceLoginErrorConfirmed);
        }

        private void OnWebRequestGetRemainingTimeErrorEvent(WebRequestGetRemainingTimeErrorEvent inEvent)
        {
            StartToPopupNotificationDialog(DialogPriority.priority1, "STRING_Business_Menu_Content_GetUserRemainingTimeFail", OnWebRequestGetRemainingTimeErrorConfirmed);
        }

        private void OnWebRequestGenericErrorConfirmed()
        {
            Debug.Log("[VRMeetingErrorHandlingManager][OnWebRequestGenericErrorConfirmed]");
            BackdropUiManager.instance.HideBackdropUi();
            if (confirmMessageMenuController != null)
            {
                // Close is given PopupNextDialog, which clears the shown data and shows the next
                // queued dialog.
                confirmMessageMenuController.Close(PopupNextDialog);
            }
        }

        private void OnWebRequestTimeoutErrorConfirmed()
        {
            Debug.Log("[VRMeetingErrorHandlingManager][OnWebRequestTimeoutErrorConfirmed]");
            BackdropUiManager.instance.HideBackdropUi();
            if (confirmMessageMenuController != null)
            {
                confirmMessageMenuController.Close(PopupNextDialog);
            }
        }

        private void OnWebRequestMultipleDeviceLoginErrorConfirmed()
        {
            Debug.Log("[VRMeetingErrorHandlingManager][OnWebRequestMultipleDeviceLoginErrorConfirmed]");
            BackdropUiManager.instance.HideBackdropUi();
            if (null != confirmMessageMenuController)
            {
                // Confirming this dialog ends the application instead of moving on to another
                // dialog.
                confirmMessageMenuController.Close(() =>
                {
                    Debug.Log("[VRMeetingErrorHandlingManager][OnWebRequestMultipleDeviceLoginErrorConfirmed] Quit application.");
                    Application.Quit();
                });
            }
        }

        private void OnWebRequestGetRemainingTimeErrorConfirmed()
        {
            Debug.Log("[VRMeetingErrorHandlingManager][OnWebRequestGetRemainingTimeErrorConfirmed]");
            BackdropUiManager.instance.HideBackdropUi();
            if (null != confirmMessageMenuController)
            {
                confirmMessageMenuController.Close(() =>
                {
                    Debug.Log("[VRMeetingErrorHandlingManager][OnWebRequestGetRemainingTimeErrorConfirmed] Quit application.");
                    Application.Quit();
                });
            }
        }
        #endregion web request error handling
        #endregion In room network events

        #region Common procedures to process dialog

        /// <summary>
        /// If confirmButtonCallback is not null, popup dialog will replace from current scene to next scene when you push confirmButton.
        /// </summary>
        private void StartToPopupNotificationDialog(DialogPriority priority, string dialogMessageLocalizationKey, System.Action confirmButtonCallback, string dialogTitleLocalizationKey = "")
        {
            // A request for the dialog already showing, with the same priority and key, is
            // dropped, so repeated events do not stack copies.
            if (currentDialogData != null && currentDialogData.dialogPriority == priority && currentDialogData.dialogMessageLocalizationKey == dialogMessageLocalizationKey)
            {
                Debug.Log("[VRMeetingErrorHandlingManager][StartToPopupNotificationDialog] Dialog has been showed: " + dialogMessageLocalizationKey);
                return;
            }

            // Example: with a priority2 dialog showing, a priority1 request finds 2 <= 1 false, so
            // it is not queued, and the branch below pushes the priority2 dialog into the queue.
            // With priority1 showing, a priority2 request finds 1 <= 2 true and is queued. An
            // equal priority with another key is also queued.
            if (IsHighPriorityDialogAppeared(priority))
            {
                Debug.Log("[VRMeetingErrorHandlingManager][StartToPopupNotificationDialog] High priority dialog appeared. Queue dialog " + dialogMessageLocalizationKey + ".");

                QueueDialog(priority, dialogMessageLocalizationKey, confirmButtonCallback, dialogTitleLocalizationKey);
                return;
            }

            if (currentDialogData == null)
            {
                currentDialogData = new DialogData();
            }
            else if (currentDialogData.dialogPriority > priority)
            {
                Debug.Log("[VRMeetingErrorHandlingManager][StartToPopupNotificationDialog] Previous dialog is low priority. Close previous dialog and add to queue.");

                // The shown DialogData object itself goes into the queue. A fresh object replaces
                // it so the writes below do not overwrite the queued entry.
                QueueDialog(currentDialogData);
                currentDialogData = new DialogData();

                // The null-conditional call covers the case where no menu has been made yet.
                confirmMessageMenuController?.Close();
                BackdropUiManager.instance.HideBackdropUi();
            }

            // The coroutine shows the menu one frame later, but currentDialogData is filled now.
            // Another request in the same frame therefore already sees this dialog as showing.
            StartCoroutine(PopupNotificationDialog(priority, dialogMessageLocalizationKey, confirmButtonCallback, dialogTitleLocalizationKey));

            currentDialogData.dialogPriority = priority;
            currentDialogData.dialogMessageLocalizationKey = dialogMessageLocalizationKey;
            currentDialogData.dialogTitleLocalizationKey = dialogTitleLocalizationKey;
            currentDialogData.confirmButtonCallback = confirmButtonCallback;
        }

        private IEnumerator PopupNotificationDialog(DialogPriority priority, string dialogMessageLocalizationKey, System.Action confirmButtonCallback, string dialogTitleLocalizationKey = "")
        {
            yield return null;

            UnityEngine.Debug.Log(string.Format("[VRMeetingErrorHandlingManager][PopupNotificationDialog] Priority: {0}, message key: {1}.", priority, dialogMessageLocalizationKey));

            // The menu is instantiated once, at a fixed position rotated 180 degrees about the
            // vertical axis. It is reused for later dialogs until StopInRoomErrorHandling destroys
            // it.
            if (confirmMessageMenuController == null)
            {
                GameObject confirmMessageMenuGameObject = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab,
                                                                      new Vector3(0, 1.6f, 2),
                                                                      Quaternion.Euler(0, 180, 0));
                confirmMessageMenuController = confirmMessageMenuGameObject.GetComponent<VRMeeting.Menu.CommonConfirmMessageMenuController>();
            }

            // Every dialog sets the title, message and callback again, so nothing carries over
            // from the menu's previous dialog.
            confirmMessageMenuController.SetTitle(dialogTitleLocalizationKey);
            confirmMessageMenuController.SetMessage(dialogMessageLocalizationKey);
            confirmMessageMenuController.SetConfirmedCallback(confirmButtonCallback);
            confirmMessageMenuController.SetAlwaysMoveInFrontOfPlayer(true);
            confirmMessageMenuController.AlwaysFollowUser(false, Vector3.zero);
            confirmMessageMenuController.Open();
            BackdropUiManager.instance.ShowBackdropUi(3079);
        }

        private void RemovePopupNotificationDialog(DialogPriority priority, string dialogMessageLocalizationKey)
        {
            // Acts only when the named dialog is the one showing; a queued copy is left to
            // RemoveQueuedDialog.
            if (currentDialogData != null &&
                currentDialogData.dialogPriority == priority &&
                currentDialogData.dialogMessageLocalizationKey == dialogMessageLocalizationKey)
            {
                BackdropUiManager.instance.HideBackdropUi();

                if (confirmMessageMenuController != null)
                {
                    confirmMessageMenuController.Close();
                }

                // PopupNextDialog runs right away, clearing the shown data and showing the next
                // queued dialog, if there is one.
                PopupNextDialog();
            }
        }

        /// <summary>
        /// Common procedures of callback when press confirm button. 
        /// </summary>
        private void OnDialogConfirmed()
        {
            // The default confirm: close the dialog, then show the next queued one.
            BackdropUiManager.instance.HideBackdropUi();

            if (confirmMessageMenuController != null)
            {
                confirmMessageMenuController.Close(PopupNextDialog);
            }
        }

        private void OnNoInternetDialogConfirmed()
        {
            // Queued dialogs are not shown after this one. The app moves to the disconnected state
            // instead, and the queue is emptied when StopInRoomErrorHandling runs.
            EventBus.TriggerEvent(new LeaveRoomCauseEvent(LeaveRoomCauseEvent.LeaveRoomCause.Disconnect));
            BackdropUiManager.instance.HideBackdropUi();

            if (confirmMessageMenuController != null)
            {
                confirmMessageMenuController.Close(GotoRoomDisconnectionState);
            }
        }

        private void OnNoVoiceConnectionDialogConfirmed()
        {
            // Works like the no-internet confirm, but with the VoiceDisconnect leave cause.
            EventBus.TriggerEvent(new LeaveRoomCauseEvent(LeaveRoomCauseEvent.LeaveRoomCause.VoiceDisconnect));
            BackdropUiManager.instance.HideBackdropUi();

            if (confirmMessageMenuController != null)
            {
                confirmMessageMenuController.Close(GotoRoomDisconnectionState);
            }
        }

        private void OnCloudStorageAccessFalseDialogConfirmed()
        {
            BackdropUiManager.instance.HideBackdropUi();

            if (confirmMessageMenuController != null)
            {
                confirmMessageMenuController.Close(PopupNextDialog);
            }

            // Raised right after the close is requested, whether or not a menu existed.
            EventBus.TriggerEvent(new CloudStorageAccessFalseConfirmedEvent());
        }

        private void GotoRoomDisconnectionState()
        {
            // Cleared first, so the state change starts with no dialog recorded as showing.
            CleanCurrentDialogData();

            EventBus.TriggerEvent(new StateToChangeEvent((int)AlarmStateType.RoomDisconnected));
        }

        private void PopupNextDialog()
        {
            // Clearing first marks nothing as showing, so the dequeued dialog passes the checks in
            // StartToPopupNotificationDialog instead of being queued again.
            CleanCurrentDialogData();

            // Popup next dialog from higher priority
            for (int i = (int)DialogPriority.priorityNone + 1; i < (int)DialogPriority.priorityBoundary; i++)
            {
                // Example: priority1 queue empty, priority2 holding A then B, priority3 holding C.
                // A is taken and shown, while B and C wait for later confirms.
                if (waitForPopupDialogs.ContainsKey((DialogPriority)i) && waitForPopupDialogs[(DialogPriority)i] != null && waitForPopupDialogs[(DialogPriority)i].Count > 0)
                {
                    DialogData nextDialogData = waitForPopupDialogs[(DialogPriority)i][0];
                    waitForPopupDialogs[(DialogPriority)i].RemoveAt(0);

                    StartToPopupNotificationDialog(nextDialogData.dialogPriority, nextDialogData.dialogMessageLocalizationKey, nextDialogData.confirmButtonCallback, nextDialogData.dialogTitleLocalizationKey);

                    break;
                }
            }
        }
        #endregion Common procedures to process dialog

        #region private method
        private void CleanCurrentDialogData()
        {
            if (currentDialogData != null)
            {
                // The object is kept and reset rather than replaced.
                currentDialogData.dialogPriority = VRMeetingErrorHandlingManager.DialogPriority.priorityNone;
                currentDialogData.dialogMessageLocalizationKey = string.Empty;
                currentDialogData.confirmButtonCallback = null;
            }
        }

        private bool IsHighPriorityDialogAppeared(DialogPriority myPriority)
        {
            // True when a showing dialog has an equal or lower priority number, meaning it is
            // equally or more important. A showing priority2 blocks requests of 2 and 3, but not
            // 1.
            if (currentDialogData != null &&
                currentDialogData.dialogPriority != DialogPriority.priorityNone &&
                currentDialogData.dialogPriority <= myPriority)
            {
                Debug.Log("[VRMeetingErrorHandlingManager][IsHighPriorityDialogAppeared] High priority dialog: " + currentDialogData.dialogMessageLocalizationKey + " " + currentDialogData.dialogTitleLocalizationKey);
                return true;
            }

            return false;
        }

        // SUR-280, SUR-281: Handle popup dialog queing.
        private void QueueDialog(DialogPriority priority, string dialogMessageLocalizationKey, System.Action confirmButtonCallback, string dialogTitleLocalizationKey = "")
        {
            DialogData newDialogData = new DialogData();
            newDialogData.dialogPriority = priority;
            newDialogData.dialogTitleLocalizationKey = dialogTitleLocalizationKey;
            newDialogData.dialogMessageLocalizationKey = dialogMessageLocalizationKey;
            newDialogData.confirmButtonCallback = confirmButtonCallback;

            // The first dialog of a priority creates its list. A later one is skipped when a
            // dialog with the same key is already waiting.
            if (!waitForPopupDialogs.ContainsKey(priority))
            {
                waitForPopupDialogs.Add(priority, new List<DialogData>());
            }
            else
            {
                foreach (DialogData eachQueuedDialogData in waitForPopupDialogs[priority])
                {
                    if (eachQueuedDialogData.dialogPriority == newDialogData.dialogPriority &&
                        eachQueuedDialogData.dialogMessageLocalizationKey == newDialogData.dialogMessageLocalizationKey)
                    {
                        return;
                    }
                }
            }
            waitForPopupDialogs[priority].Add(newDialogData);
        }

        /// <summary>
        /// Unlike the overload above, this one does no duplicate check; it appends to the back of
        /// its priority's list.
        /// </summary>
        private void QueueDialog(DialogData dialogData)
        {
            if (dialogData != null)
            {
                if (!waitForPopupDialogs.ContainsKey(dialogData.dialogPriority))
                {
                    waitForPopupDialogs.Add(dialogData.dialogPriority, new List<DialogData>());
                }
                waitForPopupDialogs[dialogData.dialogPriority].Add(dialogData);
            }
        }

        private void RemoveQueuedDialog(DialogPriority priority, string dialogMessageLocalizationKey)
        {
            if (waitForPopupDialogs != null && waitForPopupDialogs.ContainsKey((DialogPriority)priority))
            {
                // Removes only the first match and returns. The duplicate check in the other
                // QueueDialog overload keeps at most one copy per key from that path.
                for (int i = 0; i < waitForPopupDialogs[priority].Count; i++)
                {
                    if (waitForPopupDialogs[priority][i].dialogPriority == priority && waitForPopupDialogs[priority][i].dialogMessageLocalizationKey == dialogMessageLocalizationKey)
                    {
                        waitForPopupDialogs[priority].RemoveAt(i);
                        return;
                    }
                }
            }
        }
        #endregion private method
    }
}
