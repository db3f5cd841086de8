/*
 * Loads what the user needs before login continues, and moves to the email login check only when
 * three steps are done: the paid type is known, the legal agreement is accepted and the avatar
 * list request has ended. EnterState starts the paid type request and device registration
 * together. Device registration leads to loading the personal saved data, whose handler applies
 * sound, visual quality and user name, runs the version check (which leads to the legal check) and
 * finally starts the avatar download. Each finished step sets its flag and calls GotoNextState,
 * which does nothing until all three flags are set, so the steps may finish in any order.
 */
using CommonComponent;
using Google.Apis.Auth.OAuth2.Responses;
using SmartLocalization;
using System;
using System.Collections;
using UnityEngine;
// using VRMeeting.APManager;
// using VRMeeting.AvatarCreator;
using VRMeeting.Dialog;
using VRMeeting.Events.AppEvents;
// using VRMeeting.Events.EnvironmentEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
// using VRMeeting.Menu.UICanvas;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.SavedData;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingLoadPersonalResourceState : IState
    {

        /// <summary>
        /// These three flags gate GotoNextState; EnterState clears them, so a re-entered state
        /// waits for every step again.
        /// </summary>
        private bool isGetUserPaidType;
        private bool isLegalAgreementChecked;
        private bool isGetAvatarProfile;
        public override void EnterState()
        {
            isGetUserPaidType = false;
            isLegalAgreementChecked = false;
            isGetAvatarProfile = false;
            // The version check dialog reports its close through this event, so the listener has
            // to be in place before the personal data handler can open that dialog.
            EventBus.StartListeningEvent<NewLobbyVersionCheckEvent>(OnVersionCheckUIClickedEvent);
            VRMeetingUserLoginManager.instance.GetUserPaidTypeCallback += this.OnGetUserPaidTypeCallback;
            VRMeetingUserLoginManager.instance.RegisterDeviceCallback += this.OnRegisterDeviceCallback;
            // Paid type and device registration are requested together, and their callbacks can
            // come back in either order.
            VRMeetingUserLoginManager.instance.GerUserPaidType();
            VRMeetingUserLoginManager.instance.DoDeviceRegister();
            VRMeetingDataManager.instance.RequestIPData();
        }

        public override void ExitState()
        {
            // Unhooks the callbacks added on entry; the saved data and legal callbacks are removed
            // by their own handlers instead.
            VRMeetingUserLoginManager.instance.GetUserPaidTypeCallback -= this.OnGetUserPaidTypeCallback;
            VRMeetingUserLoginManager.instance.RegisterDeviceCallback -= this.OnRegisterDeviceCallback;
            EventBus.StopListeningEvent<NewLobbyVersionCheckEvent>(OnVersionCheckUIClickedEvent);
        }

        public override void UpdateState()
        {
        }

        private void OnGetUserPaidTypeCallback()
        {
            // In VR mode a paid type of None is replaced by XR_Suite so the flow continues with a
            // paid type; in non-VR mode None is kept.
            if (!VRSystem.instance.IsNonVRMode && VRMeetingDataManager.instance.UsersData.Me.UserPaidType == ESyncPaidType.None)
            {
                Debug.LogError("Can't get user paid info, force set to pro type");
                VRMeetingDataManager.instance.UsersData.Me.UserPaidType = ESyncPaidType.XR_Suite;
            }

            Debug.LogFormat("Get user paird type {0}", VRMeetingDataManager.instance.UsersData.Me.UserPaidType);
            isGetUserPaidType = true;
            // Runs after each paid type answer and goes on only if the legal and avatar steps are
            // also done.
            GotoNextState();
        }

        private void OnRegisterDeviceCallback()
        {
            Debug.Log("[VRMeetingLoadPersonalResourceState:OnRegisterDeviceCallback]");
            // Personal data is loaded only after device registration has called back.
            GetPersonalSavedData();
        }

        private void GetPersonalSavedData()
        {
            Debug.Log("[VRMeetingLoadPersonalResourceState:GetPersonalSavedData]");
            VRMeetingDataManager.instance.PersonalSavedData.LoadDataCallback += this.OnLoadPersonalData;
            VRMeetingDataManager.instance.PersonalSavedData.LoadDataFromServer();
        }

        private void OnLoadPersonalData(bool value)
        {
            // The load result is only logged; the steps below run whether it is true or false.
            Debug.LogFormat("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] value:{0}", value);
            // The callback is removed first, so a later load of the saved data does not call back
            // into this state.
            VRMeetingDataManager.instance.PersonalSavedData.LoadDataCallback -= this.OnLoadPersonalData;
            bool updateDataToServer = false;
            // Without HasLoginedAccount the user counts as new: the flag is set, telemetry reports
            // a new user, and the data is marked for saving to the server further down.
            if (VRMeetingDataManager.instance.PersonalSavedData.TotalData.HasLoginedAccount)
            {
                EventBus.TriggerEvent<TelemetryUserTypeEvent>(new TelemetryUserTypeEvent(false));
            }
            else
            {
                Debug.Log("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] The user is a new user.");
                VRMeetingDataManager.instance.PersonalSavedData.TotalData.HasLoginedAccount = true;
                updateDataToServer = true;
                EventBus.TriggerEvent<TelemetryUserTypeEvent>(new TelemetryUserTypeEvent(true));
            }

            //Environment Sound
            VRMeetingAudioMixerManager.instance.SetEnvironmentSoundVolumeAndSavePlayerPrefs(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.environmentSoundVolume);
            VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMuteAndSavePlayerPrefs(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.environmentSoundMute);
            // With a fast pass ticket, environment sound is muted after the saved settings were
            // applied. The online room state unmutes it again unless
            // IsEnvironmentSoundSettingsMute reports mute.
            if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMute(true);
            }

            //visual quality
            if (VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.visualQuality == 3)
            {
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.ResetVisualQuality();
                updateDataToServer = true;
                if (VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Sunrise)
                {
                    Debug.Log("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] Set visual quality to High for SUE first time user.");
                    QualityUtils.SetVisualQuality(VisualQuality.High);
                }
                else if (VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Hubble)
                {
                    Debug.Log("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] Set visual quality to Low for HUE first time user.");
                    QualityUtils.SetVisualQuality(VisualQuality.Low);
                }
                else
                {
                    Debug.Log("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] Set visual quality to Mid for first time user.");
                    QualityUtils.SetVisualQuality(VisualQuality.Mid);
                }
            }
            else if (VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.visualQuality != (int)QualityUtils.GetCurrentVisualQuality())
            {
                Debug.Log("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] The visual quality setting is not the same as app. Set visual quality according to setting " + ((VisualQuality)VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.visualQuality).ToString());
                QualityUtils.SetVisualQuality((VisualQuality)VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.visualQuality);
            }

            // One save covers both the new-user flag and the reset visual quality, whichever of
            // them changed.
            if (updateDataToServer)
            {
                Debug.LogError("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] Save updated data to server");
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);
            }

            // Get Local UserName
            string userName = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.userName;
            // An empty or missing saved name keeps the profile name already set.
            if (!string.IsNullOrEmpty(userName))
            {
                VRMeetingDataManager.instance.UsersData.Me.Profile.Name = userName;
            }

            //Version Check
            this.CheckVersionValidation();
            // When the lobby login page progress is not yet recorded, the first-time flow is
            // announced and the transition stop intent is sent here.
            if (!VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage)
            {
                Debug.Log("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] FTUE start.");
                EventBus.TriggerEvent<FTUEStartEvent>(new FTUEStartEvent());
                AndroidIntentUtils.SendStopTransitionIntent();
            }

            // A true first-launch flag is re-evaluated as not IsSecondTimeUser; a false one is
            // left false.
            if (AppFlowUtils.IsUserFirstTimeLaunch)
            {
                AppFlowUtils.IsUserFirstTimeLaunch = !AppFlowUtils.IsSecondTimeUser();
            }

            // The avatar list request starts last, after the version check, and possibly the legal
            // check, has already begun or finished; GotoNextState still waits for it.
            this.DownloadSelfAvatarProfileFromServer();
        }

        private void CheckLegalAgreement()
        {
            Debug.LogFormat("[VRMeetingLoadPersonalResourceState:OnLoadPersonalData] AgreeLegalInformation:{0}", VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation);
            // A fast pass ticket accepts the legal information without asking, through the same
            // handler the legal manager calls.
            if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                this.OnLegalConfirm(true);
            }
            else
            {
                VRMeetingLegalInfoManager.instance.LegalConfirmCallback += this.OnLegalConfirm;
                VRMeetingLegalInfoManager.instance.CheckLegalMenuAgreed(VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation);
            }
        }

        /// <summary>
        /// Stores the answer and saves only when it differs from the stored one; for example,
        /// stored true and answered true sends nothing. Accepting sets the legal flag, while
        /// declining logs the user out and quits once the logout is confirmed.
        /// </summary>
        private void OnLegalConfirm(bool value)
        {
            VRMeetingLegalInfoManager.instance.LegalConfirmCallback -= this.OnLegalConfirm;
            bool updateDataToServer = VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation != value;
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation = value;
            if (updateDataToServer)
            {
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);
            }

            if (value)
            {
                this.isLegalAgreementChecked = true;
                GotoNextState();
            }
            else
            {
                // The quit waits for the login manager's logout confirmation rather than happening
                // here.
                VRMeetingUserLoginManager.instance.ConfirmedLogoutCallback = this.DoAppllicationQuit;
                VRMeetingUserLoginManager.instance.LogoutUser();
            }
        }

        private void DoAppllicationQuit()
        {
            VRMeetingUserLoginManager.instance.ConfirmedLogoutCallback = null;
            Application.Quit();
        }

        private void OpenVersionValidationMenu(string message)
        {
            GameObject loginMenuObj = GameObject.Instantiate(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0, 180f, 0));
            loginMenuObj.transform.localScale = Vector3.one * 5f;
            NewLobbyCommonDailogController commonDailogController = loginMenuObj.GetComponent<NewLobbyCommonDailogController>();

            //Open new Lobby Dialog
            commonDailogController.Open(() =>
            {
                commonDailogController.InitCommonDialog("STRING_MessageMenu_Title", "Title"
                                                          , message, message
                                                          , "STRING_BtnHint_Confirm", "Confirm"
                                                          , "", ""
                                                          , () => {
                                                                // Close this Dialog
                                                                SocialManager.instance.AccountSignOut();
                                                                commonDailogController.Close(null);
                                                                EventBus.TriggerEvent<CloseCommonMessageMenuEvent>(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
                                                                Application.Quit();
                                                            }
                                                          , null );
            });

            string updatedButtonText = this.UpdateText("STRING_MessageMenu_Title", "Title");
            string updatedMessageContent = this.UpdateText(message, message);
            EventBus.TriggerEvent<OpenCommonMessageMenuEvent>(new OpenCommonMessageMenuEvent(updatedButtonText, updatedMessageContent, message, CommonMessageDlgCanvasController.DlgType.OnlyConfirm, CommonMessageDlgCanvasController.DlgGoal.None, VRMeetingDialogManager.DialogType.Confirm, "STRING_BtnHint_Confirm", "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"));
        }

        /// <summary>
        /// Returns the localized text for the key, or the given default when the lookup gives null
        /// or empty; for example, a key with no translation yields the default.
        /// </summary>
        private string UpdateText(string key, string defaultText)
        {
            string text = LanguageManager.Instance.GetTextValue(key);
            if (string.IsNullOrEmpty(text))
            {
                return defaultText;
            }

            return text;
        }

        private void CheckVersionValidation()
        {
            // The dialog opens only when the server version is not valid, the ask setting is still
            // on and there is no fast pass ticket; otherwise the legal check runs at once. When
            // the dialog opens, the legal check waits until its close event reaches
            // OnVersionCheckUIClickedEvent.
            if (VRMeetingVersionControlManager.instance.IsServerVersionValid == false && PDSSettingsUtils.GetAlwaysAskVersionCheck() && !ExtendArgumentUtils.BHasFastPassTicket)
            {
                // The Open event goes out before the dialog is built, telling its listeners the
                // overlay is showing.
                EventBus.TriggerEvent<NewLobbyVersionCheckEvent>(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.ServerVersion, VersionCheckOverlayDisplayMethod.Open, VersionCheckOverlayTarget.All));
                OpenVersionValidationMenu();
            }
            else 
            {
                OnCheckVersionSuccess();
            }
        }

        private void OnCheckVersionSuccess()
        {
            CheckLegalAgreement();
        }

        private void OnCheckVersionFailed()
        {
            Debug.LogError("[VRMeetingCheckAndWaitViveportState:OnCheckVersionFailed] Version check fail!");
            OpenVersionValidationMenu("STRING_Web_Request_Error_Invalid_Version");
        }

        private void OpenVersionValidationMenu()
        {
            NewLobbyVersionCheckDialogController commonDailogController = null;
            if (commonDailogController == null)
            {
                // The version check board sits at the same fixed spot as the height menu and is
                // scaled up five times.
                GameObject loginMenuObj = GameObject.Instantiate(VRMeetingPrefabManager.instance.NewLobbyMenuPrefabsCategory.versionCheckBoard, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0, 180f, 0));
                loginMenuObj.transform.localScale = Vector3.one * 5f;

                //Open new Lobby Dialog
                commonDailogController = loginMenuObj.GetComponent<NewLobbyVersionCheckDialogController>();
            }

            // All-in-one headsets get no link line (null is passed), while other devices get the
            // desktop website link text; both use the same confirm handler.
            if (NewLobbyUtils.IsAIOHeadsetDevice())
            {
                commonDailogController.InitCommonDialog(
                                                UpdateText("STRING_MessageMenu_VersionCheck_Title_NonBlock", "New update available"),
                                                UpdateText("STRING_MessageMenu_VersionCheck_Content_NonBlock_VR", "VR Content"),
                                                null,
                                                UpdateText("STRING_MessageMenu_Btn_OK", "OK"),
                                                null,
                                                UpdateText("STRING_MessageMenu_VersionCheck_NonBlock_CheckBox", "Don't show again la."),
                                                OnConfirmBtnClicked,
                                                null,
                                                null);
            }
            else
            {
                commonDailogController.InitCommonDialog(
                                                UpdateText("STRING_MessageMenu_VersionCheck_Title_NonBlock", "New update available"),
                                                UpdateText("STRING_MessageMenu_VersionCheck_Content_NonBlock_VR", "VR Content"),
                                                UpdateText("STRING_Viewer_VersionCheck_Link1_VR", "Open Sync website on desktop"),
                                                UpdateText("STRING_MessageMenu_Btn_OK", "OK"),
                                                null,
                                                UpdateText("STRING_MessageMenu_VersionCheck_NonBlock_CheckBox", "Don't show again la."),
                                                OnConfirmBtnClicked,
                                                null,
                                                null);
            }
        }

        /// <summary>
        /// Ticking the box saves the ask setting as false, so a later CheckVersionValidation skips
        /// the dialog; the Close event then resumes the flow.
        /// </summary>
        private void OnConfirmBtnClicked(bool dontShowAgain)
        {
            PDSSettingsUtils.SaveAlwaysAskVersionCheck(!dontShowAgain, true);
            EventBus.TriggerEvent<NewLobbyVersionCheckEvent>(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.ServerVersion, VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
        }

        private void OnVersionCheckUIClickedEvent(NewLobbyVersionCheckEvent theEvent)
        {
            // Only the Close method continues to the legal check; the Open event this state sends
            // itself is ignored.
            if (theEvent.overlayDisplayMethod == VersionCheckOverlayDisplayMethod.Close)
            {
                this.OnCheckVersionSuccess();
            }
        }

        private void OnGetServerVersionFailed(string serverMsg)
        {
            Debug.LogFormat("[VRMeetingCheckAndWaitViveportState:OnGetServerVersionFailed] {0}", serverMsg);
            if ("unknown error" == serverMsg.ToLower())
            {
                this.OpenVersionValidationMenu("STRING_FTUE_LoginMenuErr_UnknownError");
            }
            else if (serverMsg.ToLower().Contains("400 bad request"))
            {
                Debug.LogError("[VRMeetingCheckAndWaitViveportState:OnGetServerVersionFailed] The token is invalid");
                this.OpenVersionValidationMenu("STRING_ErrorHandling_UserLogin_InvalidAuthToken");
            }
            else
            {
                this.OpenVersionValidationMenu(serverMsg);
            }
        }

        private void DownloadSelfAvatarProfileFromServer() 
        {
            Debug.Log("[VRMeetingLoadPersonalResourceState::RequestSelfAvatarDataFromServer] Start requesting self avatar profile.");
            
            VRMeetingAvatarCreatorManager.instance.DownloadAvatarList(OnDownloadAvatarProfileSucceeded, OnDownloadAvatarProfileFailed);
        }

        private void OnDownloadAvatarProfileSucceeded() 
        {
            Debug.Log("[VRMeetingLoadPersonalResourceState::OnDownloadAvatarProfileSucceeded] Get avatar data list succeeded.");

            // Success and failure both set the flag, so either ending of the avatar request counts
            // as done.
            this.isGetAvatarProfile = true;
            GotoNextState();
        }

        private void OnDownloadAvatarProfileFailed(string errorString) 
        {
            Debug.LogError("[VRMeetingLoadPersonalResourceState::OnDownloadAvatarProfileFailed] Error: " + errorString);

            // A failed download still sets the flag, so an avatar error does not hold back the
            // move to the email login check.
            this.isGetAvatarProfile = true;
            GotoNextState();
        }

        private void OpenUserPaidInfoWarningMenu()
        {
            Debug.Log("[VRMeetingLoadPersonalResourceState::OpenUserPaidInfoWarningMenu]");

            GameObject menuObj = GameObject.Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab, VRMeetingUserLoginManager.instance.CommonCofirmMenuTrans.position, VRMeetingUserLoginManager.instance.CommonCofirmMenuTrans.rotation);
            menuObj.SetActive(true);
            CommonConfirmMessageMenuController menuController = menuObj.GetComponent<CommonConfirmMessageMenuController>();
            menuController.SetTitle("STRING_ErrorHandling_UserLogin_Title_NoUserPaidInfo");
            menuController.SetMessage("STRING_ErrorHandling_UserLogin_NoUserPaidInfo", "");
            menuController.SetConfirmButtonText("STRING_MessageMenu_Btn_Exit");
            menuController.SetConfirmedCallback(() =>
            {
                menuController.Close(null);
                Application.Quit();
            });
            menuController.Open(null);
        }

        private void OpenJoinWithViewerModeMenu()
        {
            Debug.Log("[VRMeetingLoadPersonalResourceState::OpenJoinWithViewerModeMenu]");

            GameObject menuObj = GameObject.Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab, VRMeetingUserLoginManager.instance.CommonCofirmMenuTrans.position, VRMeetingUserLoginManager.instance.CommonCofirmMenuTrans.rotation);
            menuObj.SetActive(true);
            CommonConfirmMessageMenuController menuController = menuObj.GetComponent<CommonConfirmMessageMenuController>();
            menuController.SetTitle("STRING_Business_Menu_Title_JoinWithViewerMode");
            menuController.SetMessage("STRING_Business_Menu_Content_JoinWithViewerMode", "");
            menuController.SetConfirmButtonText("STRING_MessageMenu_Btn_Exit");
            menuController.SetConfirmedCallback(() =>
            {
                menuController.Close(null);
                Application.Quit();
            });
            menuController.Open(null);
        }

        private IEnumerator DelayQuitApplication(float timer)
        {
            Debug.Log("[VRMeetingLoadPersonalResourceState::DelayQuitApplication] Start");
            yield return new WaitForSeconds(timer);

            Debug.Log("[VRMeetingLoadPersonalResourceState::DelayQuitApplication] Time-up");
            Application.Quit();
        }

        private void GotoNextState()
        {
            // Any flag still false means a step is outstanding; whichever step finishes last
            // raises the state change.
            if (!isGetAvatarProfile || !isGetUserPaidType || !isLegalAgreementChecked)
            {
                return;
            }

            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(VRMeetingStateEnum.CheckEmailLoginState));
        }
    }
}
