/*
 * Drives the lobby login step and the two short states that follow it. VRMeetingWaitLoginState
 * either skips ahead when a successful file room result is already stored, or shows a login menu
 * whose confirm button sends a join request. The reply stores the room data, sets the server URL,
 * re-assigns network app IDs, saves login progress, starts per-area speed checks and picks the
 * next state. VRMeetingWaitState loads meeting assets, refreshes the avatar list and the floor
 * logo, then moves on once both finish. VRMeetingWaitVRState goes straight to the introduction
 * state and ensures a Teleporter on exit.
 */
using System;
using System.Collections;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.AppFlow;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Session;
using VRMeeting.Teleport;
using VRMeeting.Users;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingWaitLoginState : IState
    {
        private LoginMenuController loginMenuController;
        private LobbySettingMenuController lobbySettingMenuController;
        private UploadLogMenuController uploadLogMenuController;
        /// <summary>
        /// Guards against duplicate join requests: set when a request is sent, and cleared on a
        /// failed field check, in the error callback, or in the completion coroutine; confirm
        /// presses are ignored while it is true.
        /// </summary>
        private bool isJoiningFileRoom;
        private readonly float SoundDelayBetweenBtnPressedAndLogin = 0.8f; // when username & password are correct, wait this time then play "login success" sound
        /// <summary>
        /// Time.time of the last confirm press; the login sound delays are measured from it so the
        /// result sound plays no sooner than 0.8 s after the press.
        /// </summary>
        private float timeAtPressedLoginBtn;
        /// <summary>
        /// Passed through CurrentFileRoomData.DecryptString after a successful join, and the result
        /// is handed to NetworkManager as the app ID; the voice value below is handled the same
        /// way.
        /// </summary>
        private string encryptedAppId = "49C945DAE724BD60FD57E88384CAFE43CE5248BF68C4B9393F011C1F6BDAA99632A18D0505216F3D5EE7095969A8937A";
        private string encryptedVoiceAppId = "110A8FFC64FFBFF2DA37042E84005AD036BD7A3C7CA597E4ACEEDABC52301F681839F5E390A5278203EC59873FF92800";

        public override void EnterState()
        {
            // These four listeners are removed in ExitState, so each StartListeningEvent here
            // needs a matching StopListeningEvent there.
            EventBus.StartListeningEvent<LobbySettingMenuOpenEvent>(OnLobbySettingMenuOpen);
            EventBus.StartListeningEvent<LobbySettingMenuCloseEvent>(OnLobbySettingMenuClose);
            EventBus.StartListeningEvent<LobbyUploadLogMenuOpenEvent>(OnUploadLogMenuOpen);
            EventBus.StartListeningEvent<UploadLogMenuDisableEvent>(OnUploadLogMenuDisabled);

            // A Teleporter must exist before the self avatar is created below.
            EnableTeleportIfNeed();

            // A self avatar is created at the origin with identity rotation from the user's stored
            // avatar index only when none exists; ExitState destroys it again.
            if (VRMeetingAvatarManager.instance.SelfAvatar == null)
            {
                VRMeetingAvatarManager.instance.CreateSelfAvatar(VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex,
                    Vector3.zero, Quaternion.identity, false, false, false, false);
            }

            // When a successful file room result is already stored, the login menu is never shown
            // and the state moves on directly.
            bool isCompleteDataFromDev = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.success;
            if(isCompleteDataFromDev)
            {
                StartCoroutine(GoToNextStateBy2DUILoginSuccessCoroutine());
            }
            else
            {
                StartCoroutine(ShowLoginMenus());
            }
        }

        public override void ExitState()
        {
            DestroySelfAvatar();
            EventBus.StopListeningEvent<LobbySettingMenuOpenEvent>(OnLobbySettingMenuOpen);
            EventBus.StopListeningEvent<LobbySettingMenuCloseEvent>(OnLobbySettingMenuClose);
            EventBus.StopListeningEvent<LobbyUploadLogMenuOpenEvent>(OnUploadLogMenuOpen);
            EventBus.StopListeningEvent<UploadLogMenuDisableEvent>(OnUploadLogMenuDisabled);
        }

        public override void UpdateState()
        {
        }

        public void DestroySelfAvatar()
        {
            VRMeetingAvatarManager.instance.DestroySelfAvatar();
        }

        private void OnLobbySettingMenuOpen(LobbySettingMenuOpenEvent eventArg)
        {
            // The settings menu is instantiated only on first open and reused afterwards, placed
            // at the same spot as the login menu and turned 180 degrees about Y.
            if (null == lobbySettingMenuController)
            {
                var instance = GameObject.Instantiate(VRMeetingPrefabManager.instance.LobbyPrefab.MenuPrefabsCategory.lobbySettingMenuPrefab,
                    new Vector3(0, 0, -2.827f), Quaternion.Euler(180 * Vector3.up));
                lobbySettingMenuController = instance.GetComponent<LobbySettingMenuController>();
            }
           lobbySettingMenuController.Open();
           EventBus.TriggerEvent(new UIPageInEvent("FTUE_Settings"));
        }

        private void OnLobbySettingMenuClose(LobbySettingMenuCloseEvent eventArg)
        {
            // Closing settings reopens the login menu; if that menu is missing, a new one is built
            // with ShowLoginMenus instead.
            if (null == loginMenuController)
            {
                Debug.LogError(loginMenuController + " is unexpectedly null");
                StartCoroutine(ShowLoginMenus());
                return;
            }
            
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_Settings"));
            loginMenuController.Open();
        }
        
        private void OnUploadLogMenuOpen(LobbyUploadLogMenuOpenEvent eventArg)
        {
            // Like the settings menu, the upload-log menu is created once and reused; it sits 1.53
            // up and 0.6 further back than the login menu, and Init runs on every open.
            if (null == uploadLogMenuController)
            {
                var instance = GameObject.Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.uploadLogMenuPrefab,
                    new Vector3(0, 1.53f, -3.427f), Quaternion.Euler(180 * Vector3.up));
                uploadLogMenuController = instance.GetComponent<UploadLogMenuController>();
            }
            uploadLogMenuController.Init();
            uploadLogMenuController.Open();
        }

        private void OnUploadLogMenuDisabled(UploadLogMenuDisableEvent eventArg)
        {
            if (null == loginMenuController)
            {
                Debug.LogError(loginMenuController + " is unexpectedly null");
                StartCoroutine(ShowLoginMenus());
                return;
            }
            loginMenuController.Open();
        }

        private IEnumerator ShowLoginMenus()
        {
            var loginMenu = GameObject.Instantiate(
                VRMeetingPrefabManager.instance.LobbyPrefab.MenuPrefabsCategory.loginMenuPrefab,
                new Vector3(0, 0, -2.827f), Quaternion.Euler(180 * Vector3.up));
            // One frame passes after instantiating before the controller is read and its callbacks
            // are wired.
            yield return null;
            loginMenuController = loginMenu.GetComponent<LoginMenuController>();
            loginMenuController.ConfirmedCallback += OnConfirmedButtonClicked;
            loginMenuController.PortraitClickedCallback += OnPortraitClicked;

            var avatarInfo = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo;
            // The avatar icon is set only when a snapshot exists; a customized gender value of 1
            // is passed as true, any other value as false.
            if (avatarInfo.AvatarSnapshotStatus == UserAvatarInfo.AvatarDataStatus.HasData)
            {
                yield return null;
                loginMenuController.SetAvatarIcon(VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarSnapshot,
                    VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarData.gender == 1);
            }

            loginMenuController.Open();
            EventBus.TriggerEvent(new UIPageInEvent("FTUE_RoomLogin"));
        }

        private void OnConfirmedButtonClicked()
        {
            PlayBtnClickedSound();
            // The click sound and press time are recorded on every press, but a second request is
            // not sent while one is pending.
            if (!isJoiningFileRoom)
            {
                JoinFileRoom();
            }
        }

        private void OnPortraitClicked()
        {
            // The menu is destroyed first; a user with customized avatar data goes to head
            // selection, anyone else to avatar-code entry.
            DestroyMenu();
            if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarDataStatus ==
                UserAvatarInfo.AvatarDataStatus.HasData)
            {
                GotoAvatarHeadSelectionState();
            }
            else
            {
                GotoEnterAvatarCodeState();
            }
        }

        private void JoinFileRoom()
        {
            Debug.Log($"Joining file room.");
            isJoiningFileRoom = true;

            var data = new EnterContentRoomData();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            data.password = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
            // Both room ID and authentication code must be non-empty; the guard flag is reset so
            // the user can press confirm again.
            if (string.IsNullOrEmpty(data.roomId) || string.IsNullOrEmpty(data.password))
            {
                Debug.LogError("File room ID or password is null.");
                isJoiningFileRoom = false;
                return;
            }

            var helper = new VrMeetingWebServiceHelper();
            helper.JoinFileRoomRequest(data, OnJoinOrCreateFileRoomComplete, OnJoinOrCreateFileRoomError);
        }
        
        private void OnJoinOrCreateFileRoomComplete(FileRoomData fileRoomData)
        {
            // The web helper calls back with a plain method, so the multi-frame handling runs in a
            // coroutine started here.
            StartCoroutine(OnJoinOrCreateFileRoomCompleteCoroutine(fileRoomData));
        }

        private IEnumerator OnJoinOrCreateFileRoomCompleteCoroutine(FileRoomData fileRoomData)
        {
            Debug.Log($"[VRMeetingWaitLoginState::OnJoinOrCreateFileRoomCompleteCoroutine] room: {fileRoomData?.roomId}, user limit: {fileRoomData?.maxNumberCanJoin}");

            // Without session data the coroutine stops before anything is stored or any sound is
            // played.
            if (null == VRMeetingDataManager.instance.SessionData)
            {
                Debug.LogError("[OnJoinOrCreateFileRoomCompleteCoroutine] SessionData is null");
                yield break;
            }
            isJoiningFileRoom = false;

            if (fileRoomData != null)
            {
                if (fileRoomData.success)
                {
                    VRMeetingDataManager.instance.SessionData.SetFileRoomData(fileRoomData);

                    // An empty areaAddress resets the web request manager to its default server
                    // URL; otherwise the returned address becomes the server URL for later
                    // requests.
                    if (string.IsNullOrEmpty(fileRoomData.areaAddress))
                    {
                        ManagerComponent<WebRequestManager>.Instance.ResetServerUrl();
                        Debug.LogWarning(
                            "Server returned empty URL, use the default \"join room\" URL instead");
                    }
                    else
                    {
                        ManagerComponent<WebRequestManager>.Instance.ServerUrl = fileRoomData.areaAddress;
                    }

                    VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost = fileRoomData.isHost;
                    yield return null;
                }
                else
                {
                    // On a rejected join, the error code is mapped to a localization key and its
                    // text; if that text is empty, the generic incorrect-info text is shown
                    // instead, and the user stays on the login menu.
                    var errorMsg = "";
                    string errorMsgKey = ManagerComponent<WebRequestManager>.Instance.GetErrorMsgL10nKey(fileRoomData.error);
                    errorMsg = SmartLocalization.LanguageManager.Instance.GetTextValue(errorMsgKey);
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_FTUE_LoginMenuErr_IncorrectInfo");
                    }

                    loginMenuController.SetErrorMessageText(errorMsg);
                    PlayLoginFailSound();
                    Debug.Log($"[Leave][OnJoinOrCreateFileRoomComplete] join room success is false, time : {Time.realtimeSinceStartup}");
                    yield break;
                }
            }
            else
            {
                // A null reply only plays the fail sound and sets no message on the menu.
                Debug.LogError("Joining file room successfully but the file room data does not exist.");
                PlayLoginFailSound();
                Debug.Log($"[Leave][OnJoinOrCreateFileRoomComplete] join room return data is null, time : {Time.realtimeSinceStartup}");
                yield break;
            }

            //For geting RTM token after joining the file room, we should fill AppId first
            NetworkManager.instance.ReAssignAppId(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.DecryptString(encryptedAppId));
            NetworkManager.instance.ReAssignVoiceAppId(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.DecryptString(encryptedVoiceAppId));

            PlayLoginSuccessSound();
            // The success sound is scheduled before the menu is destroyed; the next frame then
            // starts the remaining steps.
            DestroyMenu();
            yield return null;

            if (null == VRMeetingDataManager.instance.PersonalSavedData)
            {
                Debug.LogError("[OnJoinOrCreateFileRoomCompleteCoroutine] PersonalSavedData is null, the data from server might be incorrect");
                yield break;
            }
            // The lobby-login progress flag is saved to the server with no completion callback, so
            // the state change below does not wait for the save.
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage = true;
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);

            // Speed checks are sent without waiting for their replies; each result is handled in
            // OnCheckSpeedComplete.
            if (fileRoomData.areaList != null)
            {
                Debug.Log("[OnJoinOrCreateFileRoomComplete] The \"areaList\" data is not empty, try to check the speed");
                CheckAreaSpeed(fileRoomData.areaList);
            }

            yield return new WaitForSeconds(0.01f);

            Debug.Log($"[OnJoinOrCreateFileRoomComplete] isPersonalOffice {VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice}");
            // Non-personal-office rooms go to the wait state, and personal-office rooms go to the
            // RTM personal-office state.
            if (false == (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice))
            {
                GotoWaitState();
            }
            else
            {
                GotoRTMPersonalOfficeState();
            }
        }

        /// <summary>
        /// Repeats the tail of the join completion coroutine using the stored file room data. No
        /// confirm press happened on this path, so timeAtPressedLoginBtn is 0 and the sound delay
        /// is 0.8 minus Time.time.
        /// </summary>
        private IEnumerator GoToNextStateBy2DUILoginSuccessCoroutine()
        {
            //For geting RTM token after joining the file room, we should fill AppId first
            NetworkManager.instance.ReAssignAppId(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.DecryptString(encryptedAppId));
            NetworkManager.instance.ReAssignVoiceAppId(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.DecryptString(encryptedVoiceAppId));
            PlayLoginSuccessSound();
            DestroyMenu();
            yield return null;
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage = true;
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);

            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.areaList != null)
            {
                Debug.Log("[OnJoinOrCreateFileRoomComplete] The \"areaList\" data is not empty, try to check the speed");
                CheckAreaSpeed(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.areaList);
            }

            yield return new WaitForSeconds(0.01f);

            if (false == (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice))
            {
                GotoWaitState();
            }
            else
            {
                GotoRTMPersonalOfficeState();
            }
        }
        
        private void OnJoinOrCreateFileRoomError(string errorMessage)
        {
            isJoiningFileRoom = false;

            // "unknown error" and "invalidmeetingroomid" are matched case-insensitively and
            // replaced with localized text; the three listed keys are matched exactly and
            // localized; any other message is shown as received.
            if ("unknown error" == errorMessage.ToLower())
            {
                errorMessage =
                    SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_FTUE_LoginMenuErr_UnknownError");
            }
            else if ("invalidmeetingroomid" == errorMessage.ToLower())
            {
                errorMessage =
                    SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_LoginMenu_Error_Invalid_RoomId_Password");
            } else if ("STRING_Web_Request_Error_MeetingRoom_NotStart" == errorMessage ||
                       "STRING_Web_Request_Error_MeetingRoom_Expired" == errorMessage ||
                       "STRING_Web_Request_Error_Request_Timeout" == errorMessage)
            {
                errorMessage = SmartLocalization.LanguageManager.Instance.GetTextValue(errorMessage);
            }

            var errorMsgPrefix =
                SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_FTUE_LoginMenuErr_LoginFailed");
            // The menu shows "<login-failed prefix>: <message>", for example the prefix text
            // followed by the localized invalid room ID/password text.
            loginMenuController.SetErrorMessageText($"{errorMsgPrefix}: {errorMessage}");
            PlayLoginFailSound();
            Debug.LogError($"Joining file room failed: {errorMessage}");
        }

        private void DestroyMenu()
        {
            if (loginMenuController != null)
            {
                // Callbacks are removed before the menu is destroyed. The page-out event is raised
                // even when no menu exists.
                loginMenuController.ConfirmedCallback -= OnConfirmedButtonClicked;
                loginMenuController.PortraitClickedCallback -= OnPortraitClicked;
                GameObject.Destroy(loginMenuController.gameObject);
            }
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_RoomLogin"));
        }

        private void GotoRTMPersonalOfficeState()
        {
            Debug.Log("[VRMeetingWaitLoginState] GotoRTMPersonalOfficeState");
            // Only the personal-office path turns on room user roles; GotoWaitState turns them
            // off.
            Multiplayer.VRMeetingMultiplayerManager.instance.EnableRoomUserRole = true;
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.RTMPersonalOfficeState));
        }

        private void GotoWaitState()
        {
            Debug.Log("[VRMeetingWaitLoginState] GotoWaitState");
            Multiplayer.VRMeetingMultiplayerManager.instance.EnableRoomUserRole = false;
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.WaitVRState));
        }

        private void GotoEnterAvatarCodeState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.EnterAvatarCodeState));
        }

        private void GotoAvatarHeadSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.AvatarHeadSelectionState));
        }

        private void PlayBtnClickedSound()
        {
            timeAtPressedLoginBtn = Time.time;
            EventBus.TriggerEvent(new ConfirmationEvent());
        }

        private void PlayLoginFailSound()
        {
            // The delay is 0.8 - (now - press time): a press at 10.0 s with a reply at 10.3 s
            // waits 0.5 s, so the sound plays at 10.8 s. A reply after 0.8 s gives a zero or
            // negative delay, so the sound is not held back further.
            StartCoroutine(WaitToPlaySound(
                () =>
                {
                    EventBus.TriggerEvent(new NonselectableEvent());
                },
                SoundDelayBetweenBtnPressedAndLogin - Time.time + timeAtPressedLoginBtn));
        }

        private void PlayLoginSuccessSound()
        {
            StartCoroutine(WaitToPlaySound(
                () =>
                {
                    EventBus.TriggerEvent(new PlayCompletionSoundEvent());
                },
                SoundDelayBetweenBtnPressedAndLogin - Time.time + timeAtPressedLoginBtn));
        }

        private IEnumerator WaitToPlaySound(Action playSoundFunc, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            playSoundFunc();
        }

        private void CheckAreaSpeed(AreaVsAddressData[] inAreaData)
        {
            Debug.Log("[VRMeetingWaitLoginState][CheckAreaSpeed][Enter]");
            // One speed-check request is sent per listed area, each with its own helper, carrying
            // the area key and the full app version.
            for (var i = 0; i < inAreaData.Length; i++)
            {  
                Debug.Log($"[VRMeetingWaitLoginState][CheckAreaSpeed] check area : {inAreaData[i].area}  address : {inAreaData[i].address}");
                var helper = new VrMeetingWebServiceHelper();
                CheckSpeedInputData checkData = new CheckSpeedInputData();
                checkData.areaKey = inAreaData[i].area;
                checkData.version = Version.GetFullVersion();
                helper.CheckSpeedRequest(inAreaData[i].address, checkData, OnCheckSpeedComplete, OnCheckSpeedErrorComplete);
            }
            Debug.Log("[VRMeetingWaitLoginState][CheckAreaSpeed][Leave]");
        }

        private void OnCheckSpeedComplete(string inData)
        {
            Debug.Log("[VRMeetingWaitLoginState][OnCheckSpeedComplete][Enter] string : " + inData);
            
            // A reply must contain at least two '|' separated parts: the first is parsed as a
            // float response time, and the second has its first and last characters removed to
            // give the server name, so "35|[x]" records 35 for "x".
            if (false == string.IsNullOrEmpty(inData))
            {
                string[] returnString = inData.Split('|');
                if (null != returnString && returnString.Length >= 2)
                {
                    var speed = 100.0f;
                    var responseTimeString = returnString[0];
                    var serverNameString = returnString[1].Substring(1, returnString[1].Length - 2);
                    if (true == float.TryParse(responseTimeString, out speed)) //Translate to speed
                    {
                        // The result is stored only when the web request manager is a
                        // VRMeetingWebRequestManager; otherwise it is dropped.
                        var web = ManagerComponent<WebRequestManager>.Instance as VRMeetingWebRequestManager;
                        if (null != web)
                        {
                            web.AddSpeedData(serverNameString, speed);
                        }
                    }
                    else
                    {
                        Debug.LogError($"[VRMeetingWaitLoginState][OnCheckSpeedComplete] Return string is invalid, response time string : {responseTimeString}");
                    }
                }
                else
                {
                    Debug.LogError($"[VRMeetingWaitLoginState][OnCheckSpeedComplete] Return string is invalid");
                }
            }
            Debug.Log("[VRMeetingWaitLoginState][OnCheckSpeedComplete][Leave]");
        }

        private void EnableTeleportIfNeed()
        {
            // If Teleporter doesn't exist, create a teleporter for CreateAvatar
            if (UnityEngine.Object.FindObjectOfType<Teleporter>() == null)
            {
                var go = new GameObject("Teleporter");
                go.AddComponent<Teleporter>();
            }
        }

        /// <summary>
        /// Speed-check errors are only logged, so a failed area adds no speed data and does not
        /// affect login.
        /// </summary>
        private void OnCheckSpeedErrorComplete(string inData)
        {
            Debug.Log("[VRMeetingWaitLoginState][OnCheckSpeedErrorComplete]");
        }
    }

    public class VRMeetingWaitState : IState
    {
        private bool isLogoReady;
        private bool isAvatarUploaded;
        private bool isAvatarUpdated;

        public override void EnterState()
        {
            // Flags are reset on entry and exit, so values left from an earlier visit cannot
            // trigger the transition early.
            isLogoReady = false;
            isAvatarUploaded = false;
            isAvatarUpdated = false;
            VRMeetingAppFlowSupportingData.SetStateVisited(VRMeetingStateEnum.WaitState);

            VRMeetingAvatarManager.instance.DestroySelfAvatar();
            VRMeetingUserLoginManager.instance.OpenWaitMenuLogo();

            StartCoroutine(EnterStateCoroutine());
        }

        public override void ExitState()
        {
            isLogoReady = false;
            isAvatarUploaded = false;
            isAvatarUpdated = false;
            EventBus.StopListeningEvent<FloorLogoReadyEvent>(OnFloorLogoReady);
        }

        public override void UpdateState()
        {
            // The transition waits for both the floor logo and the avatar-list download;
            // isAvatarUploaded plays no part here.
            if (isLogoReady && isAvatarUpdated)
            {
                GotoServerConnectionState();
            }
        }

        private IEnumerator EnterStateCoroutine()
        {
            // The order is: unload intro audio, load in-meeting prefabs, wait a frame, start the
            // avatar-list download, wait 1 s, load the logo, then listen for the logo-ready event.
            VRMeetingAudioLoader.instance.UnloadIntroAudio();

            VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
            yield return null;

            UpdateSelfAvatarProfile();
            yield return new WaitForSeconds(1.0f);

            VRMeetingSceneManager.instance.LogoManager.LoadLogo();
            EventBus.StartListeningEvent<FloorLogoReadyEvent>(OnFloorLogoReady);
        }

        private void OnFloorLogoReady(FloorLogoReadyEvent theEvent)
        {
            isLogoReady = true;
        }

        private void UpdateSelfAvatarProfile()
        {
            // Sync SDK Avatar
            Debug.Log("[VRMeetingWaitState] UpdateSelfAvatarProfile Start");
            // Both the success and failure callbacks set isAvatarUpdated, so a failed download
            // still lets the state move on.
            VRMeetingAvatarCreatorManager.instance.DownloadAvatarList(
                () =>
                {
                    Debug.Log("[VRMeetingWaitState] UpdateSelfAvatarProfile success");
                    isAvatarUpdated = true;
                },
                (errorString) =>
                {
                    Debug.LogError("[VRMeetingWaitState] UpdateSelfAvatarProfile failed:" + errorString);
                    isAvatarUpdated = true;
                });
        }

        private void OnUpdateTempAvatarDataSuccess(string avatarKey)
        {
            Debug.Log($"[VRMeetingWaitState::OnUpdateTempAvatarDataSuccess] {avatarKey}");
            // When the user has no customized avatar data, the first six characters of the
            // returned key become the user's avatar key.
            if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarDataStatus == UserAvatarInfo.AvatarDataStatus.NoData)
            {
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarKey = avatarKey.Substring(0, 6);
            }
            isAvatarUploaded = true;
        }

        private void OnUpdateTempAvatarDataFailed(string message)
        {
            Debug.LogError($"[VRMeetingWaitState::OnUpdateTempAvatarDataFailed] {message}");
            isAvatarUploaded = true;
        }

        private void GotoServerConnectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.ServerConnectionState));
        }
    }

    public class VRMeetingWaitVRState : IState
    {
        private const float delayTime = 2f;
        private const float delayShowingMessageTime = 4f;
        private float curDelayTime = 0;
        private float curDelayShowingMessageTime = 0;
        private FtueMessageMenuController messageMenuController;

        public override void EnterState()
        {
            // Counters are reset and any leftover message menu is closed, then the state requests
            // IntroduceState immediately.
            curDelayTime = 0f;
            curDelayShowingMessageTime = 0f;

            CloseWaitVRMessageMenu();
            GotoNextState();
        }

        public override void ExitState()
        {
            EnableTeleport();
        }

        public override void UpdateState()
        {
        }

        private void OpenWaitVRMessageMenu()
        {
            // The device-ready message menu is placed like the login menu, turned 180 degrees
            // about Y, and opened with an empty title.
            var instance = GameObject.Instantiate(VRMeetingPrefabManager.instance.LobbyPrefab.MenuPrefabsCategory.ftueMessageMenuPrefab);
            var temp = new Vector3(0, 0, -2.827f);
            instance.transform.position = temp;
            instance.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            messageMenuController = instance.GetComponent<FtueMessageMenuController>();
            messageMenuController.SetTitle(String.Empty);
            messageMenuController.SetMessageByLocalizationKey("STRING_MessageMenu_Message01_DeviceReady");
            messageMenuController.Open();
        }

        private void CloseWaitVRMessageMenu()
        {
            // Unity objects convert to false once destroyed, so this check also skips a menu that
            // has already been torn down.
            if (messageMenuController)
            {
                messageMenuController.Close();
                GameObject.Destroy(messageMenuController.gameObject);
            }
        }

        private bool IsVRReady()
        {
            return VRSystem.instance.IsDeviceReady();
        }

        private void EnableTeleport()
        {
            // If Teleporter doesn't exist, create a teleporter for walking in Lobby
            if (UnityEngine.Object.FindObjectOfType<Teleporter>() == null)
            {
                var go = new GameObject("Teleporter");
                go.AddComponent<Teleporter>();
            }
        }

        private void GotoNextState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.IntroduceState));
        }
    }
}
