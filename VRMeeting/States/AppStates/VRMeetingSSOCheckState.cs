/*
 * Runs the check step before sign-in: it fetches a bulletin message and, if there is one to show,
 * waits for the user to confirm it, then checks the client against the server version and finally
 * picks the next account state. Every branch, including a failed bulletin fetch, ends in
 * CheckVersionValidation, so the version check always runs once the bulletin step settles. An
 * invalid version or a failed version request shows a blocking dialog whose only button quits the
 * application. Generic error handling is paused from EnterState until ExitState, and the bulletin
 * confirm listener is live for the same span.
 */
using UnityEngine;
using System.Collections.Generic;
using VRMeeting.Events;
using VRMeeting.Events.UI;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Dialog;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Events.Bulletin;
using CommonComponent;
using NewLobbyVersionCheckEvent = VRMeeting.NewLobby.Events.UI.NewLobbyVersionCheckEvent;
using CloseCommonMessageMenuEvent = VRMeeting.Events.UI.CloseCommonMessageMenuEvent;
using OpenCommonMessageMenuEvent = VRMeeting.Events.UI.OpenCommonMessageMenuEvent;


namespace VRMeeting.States.AppStates
{
    public class VRMeetingSSOCheckState : IState
    {
        /// <summary>
        /// Created on first use by the parameterless OpenVersionValidationMenu and reused on later
        /// calls.
        /// </summary>
        NewLobbyVersionCheckDialogController versionCheckDailogController;
        /// <summary>
        /// Holds the bulletin dialog; reused if it already exists when another bulletin message
        /// arrives.
        /// </summary>
        NewLobbyCommonDailogController commonDailogController;
        /// <summary>
        /// Title and content kept between showing the bulletin dialog and its open callback, which
        /// takes no arguments.
        /// </summary>
        string CbTitle, CbContent;
        public override void EnterState()
        {
            // Paired with StartGenericErrorHandling in ExitState, so generic handling stays off
            // for as long as this state is active.
            VRMeetingErrorHandlingManager.instance.StopGenericErrorHandling();

            // Matched by the UIPageOutEvent with the same "CheckSSO" key in ExitState.
            EventBus.TriggerEvent(new UIPageInEvent("CheckSSO"));
            // Subscribed before the fetch starts so the confirm event raised after the dialog
            // closes is received; ExitState removes it.
            EventBus.StartListeningEvent<BulletinBoardConfirmEvent>(OnGetBulletinBoardConfirmEvent);
            // Creates a Teleporter object only when FindObjectOfType finds none in the scene.
            EnableTeleportIfNeed();
            GetBulletBoardMessage();
        }

        public override void ExitState()
        {
            EventBus.TriggerEvent(new UIPageOutEvent("CheckSSO"));
            EventBus.StopListeningEvent<BulletinBoardConfirmEvent>(OnGetBulletinBoardConfirmEvent);
            VRMeetingErrorHandlingManager.instance.StartGenericErrorHandling();
        }

        public override void UpdateState()
        {

        }

        private void GetBulletBoardMessage()
        {
            // Requests the message for the language code of the culture that is currently loaded;
            // either callback carries on to the version check.
            BulletBoardUtils.GetBulletBoardMessage(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode, GetBulletBoardSuccess, GetBulletBoardFail);
        }

        private void GetBulletBoardSuccess(string title, string content, bool isAfterLogin)
        {
            // Skips the dialog when there is no text or the message is marked for after login. For
            // example, title "" and content "" go straight on, and so do title "A" and
            // isAfterLogin true. Only a non-empty text with isAfterLogin false shows the board.
            if ((string.IsNullOrEmpty(title) && string.IsNullOrEmpty(content)) | isAfterLogin)
            {
                CheckVersionValidation();
                return;
            }
            // Raised only when a message will actually be shown.
            EventBus.TriggerEvent(new ReceiveBulletinBoardInfoEvent(true, title, content));
            if (commonDailogController == null)
            {
                // All three dialogs in this class spawn at this position and rotation and are
                // scaled fivefold.
                GameObject dialogInstance = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0f, 180f, 0f));
                dialogInstance.transform.localScale = Vector3.one * 5;
                commonDailogController = dialogInstance.GetComponent<NewLobbyCommonDailogController>();
            }
            CbContent = content;
            CbTitle = title;
            // The dialog content is filled in only from the open-complete callback, after Open has
            // finished.
            commonDailogController.Open(commonDailogOpenComplete);
        }

        private void commonDailogOpenComplete()
        {
            // The confirm button is wired to OnBulletinBoardConfirmBtnClicked, which closes the
            // dialog before the flow continues.
            commonDailogController.InitCommonDialog("", CbTitle, "", CbContent, "STRING_BtnHint_Confirm", "", "", "", OnBulletinBoardConfirmBtnClicked, null);
        }

        private void OnBulletinBoardConfirmBtnClicked()
        {
            commonDailogController.Close(commonDailogCloseComplete);
        }

        private void commonDailogCloseComplete()
        {
            // The confirmation goes through the EventBus rather than a direct call, so it reaches
            // OnGetBulletinBoardConfirmEvent only while this state is still subscribed.
            EventBus.TriggerEvent(new BulletinBoardConfirmEvent());
        }

        private void OnGetBulletinBoardConfirmEvent(BulletinBoardConfirmEvent theEvent)
        {
            // Deactivated first so it vanishes at once, because Unity's Destroy takes effect only
            // at the end of the frame.
            commonDailogController.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(commonDailogController.gameObject);
            CheckVersionValidation();
        }

        private void GetBulletBoardFail(string title, string content, bool isAfterLogin)
        {
            // A failed fetch is logged but does not block sign-in; the flow goes on to the version
            // check.
            UnityEngine.Debug.LogError("[VRMeetingSSOCheckState] : Get Bulletin Message Fail.");
            CheckVersionValidation();
        }

        void CheckVersionValidation()
        {
            VRMeetingVersionControlManager.instance.CheckServerClientVersion(OnCheckVersionSuccess, OnGetServerVersionFailed);
        }

        void OnCheckVersionSuccess()
        {
            // Read only after the check has completed, from the flag that
            // VRMeetingVersionControlManager holds.
            if (!VRMeetingVersionControlManager.instance.IsClientVersionValid)
            {
                // Announces the client-version overlay before the blocking dialog is built.
                EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.ClientVersion, VersionCheckOverlayDisplayMethod.Open));
                UnityEngine.Debug.LogError("[VRMeetingCheckAndWaitViveportState:OnCheckVersionFailed] Client version is not valid.");
                OpenVersionValidationMenu();

            }
            else
            {
                CheckNextStateAvailable();
            }
        }

        void OnGetServerVersionFailed(string serverMsg)
        {
            UnityEngine.Debug.LogFormat("[VRMeetingCheckAndWaitViveportState:OnGetServerVersionFailed] {0}", serverMsg);

            // Case-insensitive exact match, so "Unknown Error" shows the unknown-error message.
            // Any other text, such as "HTTP 400 Bad Request", falls through to the invalid-token
            // message at the end; the 400 case only changes what is logged.
            if ("unknown error" == serverMsg.ToLower())
            {
                OpenVersionValidationMenu("STRING_FTUE_LoginMenuErr_UnknownError");
                return;
            }
            else if (serverMsg.ToLower().Contains("400 bad request"))
            {
                UnityEngine.Debug.LogError("[VRMeetingCheckAndWaitViveportState:OnGetServerVersionFailed] The token is invalid");
            }
            else
            {
                UnityEngine.Debug.LogError("[VRMeetingCheckAndWaitViveportState:OnGetServerVersionFailed] " + serverMsg);
            }

            OpenVersionValidationMenu("STRING_ErrorHandling_UserLogin_InvalidAuthToken");
        }

        void OpenVersionValidationMenu(string message)
        {
            // Each call builds a new dialog instance held in a local variable, separate from the
            // bulletin dialog field.
            GameObject dialogInstance = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0f, 180f, 0f));
            dialogInstance.transform.localScale = Vector3.one * 5;
            NewLobbyCommonDailogController commonDailogController = dialogInstance.GetComponent<NewLobbyCommonDailogController>();
            commonDailogController.Open(() =>
            {
                // The confirm action closes the dialog, raises the matching close event and quits
                // the application, so there is no way forward from this error.
                commonDailogController.InitCommonDialog("STRING_MessageMenu_Title", "Title", message, message, "STRING_BtnHint_Confirm", "Confirm", "", "", () =>
                {
                    commonDailogController.Close();
                    EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(VRMeeting.NoneVR.UICanvas.CommonMessageDlgCanvasController.DlgGoal.None));
                    Application.Quit();
                });
            });

            // Raises the same message as an event for its listeners, with the title and text
            // localized through UpdateText.
            EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(UpdateText("STRING_MessageMenu_Title", "Title"), UpdateText(message, message), message, VRMeeting.NoneVR.UICanvas.CommonMessageDlgCanvasController.DlgType.OnlyConfirm, VRMeeting.NoneVR.UICanvas.CommonMessageDlgCanvasController.DlgGoal.None, VRMeetingDialogManager.DialogType.Confirm, "STRING_BtnHint_Confirm", "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"));
        }

        void OpenVersionValidationMenu()
        {
            if (versionCheckDailogController == null)
            {
                GameObject dialogInstance = Instantiate(VRMeetingPrefabManager.instance.NewLobbyMenuPrefabsCategory.versionCheckBoard, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0f, 180f, 0f));
                dialogInstance.transform.localScale = Vector3.one * 5;
                versionCheckDailogController = dialogInstance.GetComponent<NewLobbyVersionCheckDialogController>();
            }


            // On an all-in-one headset the link line is passed as null, so only the title, content
            // and close button are given; other devices also get the desktop website link text.
            if (NewLobbyUtils.IsAIOHeadsetDevice())
            {
                versionCheckDailogController.InitCommonDialog(UpdateText("STRING_MessageMenu_VersionCheck_Title_Block", "Version error"),
                    UpdateText("STRING_MessageMenu_VersionCheck_Content_Block_VR", "VR Content"),
                    null,
                    UpdateText("STRING_Viewer_VersionCheck_CloseButton", "Close"),
                    null, null, OnCloseBtnClicked, null, null);
            }
            else
            {
                versionCheckDailogController.InitCommonDialog(UpdateText("STRING_MessageMenu_VersionCheck_Title_Block", "Version error"),
                    UpdateText("STRING_MessageMenu_VersionCheck_Content_Block_VR", "VR Content"),
                    UpdateText("STRING_Viewer_VersionCheck_Link1_VR", "Open Sync website on desktop"),
                    UpdateText("STRING_Viewer_VersionCheck_CloseButton", "Close"),
                    null, null, OnCloseBtnClicked, null, null);
            }


        }

        void OnCloseBtnClicked(bool dontShowAgain)
        {
            // Closes the overlay opened in OnCheckVersionSuccess before quitting; the
            // dontShowAgain flag plays no part here.
            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.ClientVersion, VersionCheckOverlayDisplayMethod.Close));
            Application.Quit();
        }

        string UpdateText(string key, string defaultText)
        {
            // Falls back to defaultText when the key yields null or an empty string, so a dialog
            // never shows blank text for a missing translation.
            string str = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            if (string.IsNullOrEmpty(str))
            {
                return defaultText;
            }
            else
            {
                return str;
            }
        }

        void EnableTeleportIfNeed()
        {
            Teleport.Teleporter teleporter = GameObject.FindObjectOfType<Teleport.Teleporter>();
            if (teleporter == null)
            {
                GameObject go = new GameObject("Teleporter");
                go.AddComponent<Teleport.Teleporter>();
            }
        }

        void CheckNextStateAvailable()
        {
            CheckViveportAccountAndToken();
        }

        /// <summary>
        /// Check Viveport Account and Token
        /// If the last login has expired and a last login profile exists, go to SelectAccount state; otherwise go to CheckAndWaitViveport state.
        /// </summary>
        void CheckViveportAccountAndToken()
        {
            List<AccountProfile> profileList = new List<AccountProfile>();
            AccountProfile lastLoginProfile = null;
            bool isAvailableProfile = false;

            // The out arguments replace the three initial values; only the returned flag and
            // lastLoginProfile decide the branch.
            if (SocialManager.instance.IsLastLoginExpired(out profileList, out lastLoginProfile, out isAvailableProfile))
            {

                // An expired login with no profile to offer is treated the same as a login that
                // has not expired.
                if (lastLoginProfile == null)
                {
                    GotoCheckAndWaitViveportState();
                }
                else
                {
                    GotoSelectAccountState();
                }
            }
            else
            {
                GotoCheckAndWaitViveportState();
            }
        }

        void GotoSelectAccountState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(State.EState_SSO_Select_No_Valid_Viveport_Account));
        }

        void GotoCheckAndWaitViveportState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(State.EState_CheckAndWaitViveport));
        }

    }
}
