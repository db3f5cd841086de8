/*
 * Decides, during app startup, whether to offer SRanipal eye and lip tracking, and always ends by
 * requesting the CHECK_FIRST_LIAR_DICE state, except when the user quits from the failure menu.
 * EnterState advances at once unless the headset is a VivePro or VivePro2 and the saved
 * facialTracking setting is true; in that case ShowDialog asks the user and the state waits on the
 * dialog callbacks. Confirming starts SRanipal and runs ShowSRanipalResultDialog, which waits for
 * both trackers to leave STOP and then opens a success or failure result menu. Cancelling turns
 * the setting off and saves it. Every dialog is also mirrored through OpenCommonMessageMenuEvent
 * and closed with CloseCommonMessageMenuEvent.
 */
using System.Collections;
using CommonComponent;
using SmartLocalization;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.NewLobby;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.UI;
using ViveSR.anipal.Eye;
using ViveSR.anipal.Lip;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// State object whose work happens in EnterState and in the dialog callbacks; UpdateState and
    /// ExitState do nothing.
    /// </summary>
    public class VRMeetingCheckFacialTrackingState : IState
    {
        /// <summary>
        /// Consent prompt created lazily by ShowDialog and destroyed by OnConfirmed or OnCanceled.
        /// </summary>
        private NewLobbyCommonDailogController commonDailogController;
        /// <summary>
        /// Result menu shared by ShowSucceedDialog and ShowFailedDialog, so whichever runs first
        /// picks its prefab; OnResultConfirmed or OnResultRejected destroys its GameObject.
        /// </summary>
        private SRanipalConfirmMessageMenuController sranipalResultConfirmMenuController;
        /// <summary>
        /// The checks run in order: PC or non-VR mobile, then IsNonVRMode, then headset type. Only
        /// the VivePro or VivePro2 path with the setting on leaves the state waiting; every other
        /// path requests the next state before returning.
        /// </summary>
        public override void EnterState()
        {
            // if it is pc mode or non-vr mobile, skip facial tracking setting.
            if(NoneVRPlayerUtils.IsPcMode() || NoneVRPlayerUtils.IsNonVrMobileMode())
            {
                Debug.Log("[VRMeetingCheckFacialTrackingState::EnterState] IsPcMode or IsNonVrMobileMode. Skip enabling facial tracking.");
                GotoNextState();
                return;
            }
            // If in Non-VR mode, skip facial tracking setting.
            if(VRSystem.instance.IsNonVRMode)
            {
                Debug.Log("[VRMeetingCheckFacialTrackingState::EnterState] IsNonVRMode. Skip enabling facial tracking.");
                GotoNextState();
                return;
            }
            
            // using vive pro or vive pro 2, check setting from personal save data
            if(VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.VivePro || VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.VivePro2)
            {
                Debug.Log("[VRMeetingCheckFacialTrackingState::EnterState] Using VivePro or VivePro2. Check flag in personal saved data.");

                // This setting is written false by OnCanceled, so after a cancel later entries
                // skip the prompt.
                if(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.facialTracking == true) // show dialog
                {
                    ShowDialog();
                }
                else // skip facial tracking
                {
                    Debug.Log("[VRMeetingCheckFacialTrackingState::EnterState] Settings of facial tracking is false. Skip enabling facial tracking.");
                    GotoNextState();
                }
            }
            else if(VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Sunrise)
            {
                // Sunrise has its own branch only for its log line; the outcome matches the final
                // else branch.
                Debug.Log("[VRMeetingCheckFacialTrackingState::EnterState] Not WaveXR platform. Skip enabling facial tracking.");
                GotoNextState();
            }
            else
            {
                Debug.Log("[VRMeetingCheckFacialTrackingState::EnterState] Not VivePro nor Vivepro2. Skip enabling facial tracking.");
                GotoNextState();
            }
        }

        public override void ExitState()
        {
            
        }

        public override void UpdateState()
        {
            
        }

        /// <summary>
        /// The transition is requested through the event bus rather than performed here; every exit
        /// from this state goes through this method, except OnResultRejected.
        /// </summary>
        private void GotoNextState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent((int)State.CHECK_FIRST_LIAR_DICE));
        }

        /// <summary>
        /// Coroutine started by OnConfirmed after StartSRanipal, so the statuses it reads are
        /// expected to move away from STOP while it waits.
        /// </summary>
        private IEnumerator ShowSRanipalResultDialog()
        {
            Debug.Log("[VRMeetingCheckFacialTrackingState::ShowSRanipalResultDialog]");
            SRanipal_Eye_Framework.FrameworkStatus initEyeStatus = VRMeetingSRanipalInitializer.instance.GetEyeTrackingStatus();
            SRanipal_Lip_Framework.FrameworkStatus initLipStatus = VRMeetingSRanipalInitializer.instance.GetLipTrackingStatus();

            // Polls both statuses once per frame and continues only when neither is STOP; as long
            // as either stays STOP, no dialog is shown.
            while(initEyeStatus == SRanipal_Eye_Framework.FrameworkStatus.STOP || initLipStatus == SRanipal_Lip_Framework.FrameworkStatus.STOP)
            {
                initEyeStatus = VRMeetingSRanipalInitializer.instance.GetEyeTrackingStatus();
                initLipStatus = VRMeetingSRanipalInitializer.instance.GetLipTrackingStatus();
                yield return null;
            }

            Debug.Log("[VRMeetingCheckFacialTrackingState::ShowSRanipalResultDialog] Eye tracking status: " + initEyeStatus.ToString());
            Debug.Log("[VRMeetingCheckFacialTrackingState::ShowSRanipalResultDialog] Lip tracking status: " + initLipStatus.ToString());

            // Success needs both trackers WORKING. For example, eye WORKING with lip ERROR, or eye
            // NOT_SUPPORT with lip WORKING, both lead to ShowFailedDialog.
            if(initEyeStatus == SRanipal_Eye_Framework.FrameworkStatus.WORKING &&
                initLipStatus == SRanipal_Lip_Framework.FrameworkStatus.WORKING)
            {
                ShowSucceedDialog();
                yield break;
            }
            
            ShowFailedDialog();
        }

        /// <summary>
        /// Fills the result menu with localization keys, sets per-tracker results, places the menu
        /// in front of the player and opens it with only a Continue action.
        /// </summary>
        private void ShowSucceedDialog()
        {
            Debug.Log("[VRMeetingCheckFacialTrackingState::ShowSucceedDialog]");

            if(sranipalResultConfirmMenuController == null)
            {
                // Created only when no result menu exists yet; this prefab is the confirm-only
                // variant.
                var confirmMenu = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.MenuPrefabsCategory.sranipalConfirmMessageMenuPrefab);
                sranipalResultConfirmMenuController = confirmMenu.GetComponent<SRanipalConfirmMessageMenuController>();
            }

            // These are localization keys: the menu controller receives them directly, while the
            // mirrored event text is resolved through UpdateText with English fallbacks.
            string title  = "STRING_MessageMenu_Title_SRanipalStatus";
            string message = "STRING_MessageMenu_Message_SRanipalStatus_Succeed";
            string btnText = "STRING_MessageMenu_Btn_Continue";

            string eyeLabel = "STRING_MessageMenu_SRanipalStatue_EyeTracking";
            string lipLabel = "STRING_MessageMenu_SRanipalStatue_LipTracking";
            string statusWorking = "STRING_MessageMenu_SRanipalStatus_Working";
            string statusFailed = "STRING_MessageMenu_SRanipalStatus_Failed";
            string statusNotDetected = "STRING_MessageMenu_SRanipalStatus_NotDetected";

            sranipalResultConfirmMenuController.SetTitle(title);
            sranipalResultConfirmMenuController.SetMessage(message, "");
            sranipalResultConfirmMenuController.SetConfirmButtonText(btnText);

            sranipalResultConfirmMenuController.SetEyeLabelText(eyeLabel);
            sranipalResultConfirmMenuController.SetLipLabelText(lipLabel);
            sranipalResultConfirmMenuController.SetTrackingResultText(statusWorking, statusFailed, statusNotDetected);

            // Each line takes the form "label - status", with the status wrapped in a rich-text
            // color tag chosen by outcome.
            string eyeCheckResult = UpdateText(eyeLabel, "Eye tracking") + " - ";
            string lipCheckResult = UpdateText(lipLabel, "Lip tracking") + " - ";
            // The status is read again here rather than passed in from the coroutine. WORKING maps
            // to Succeed, STOP and ERROR to Failed, and NOT_SUPPORT to NotSupport.
            switch (VRMeetingSRanipalInitializer.instance.GetEyeTrackingStatus())
            {
                case SRanipal_Eye_Framework.FrameworkStatus.WORKING:
                    sranipalResultConfirmMenuController.SetEyeTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Succeed);
                    eyeCheckResult += "<color=#00B4E1>" + UpdateText(statusWorking, "Working") + "</color>";
                    break;
                case SRanipal_Eye_Framework.FrameworkStatus.STOP:
                case SRanipal_Eye_Framework.FrameworkStatus.ERROR:
                    sranipalResultConfirmMenuController.SetEyeTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Failed);
                    eyeCheckResult += "<color=#E84F61>" + UpdateText(statusFailed, "Fail") + "</color>";
                    break;
                case SRanipal_Eye_Framework.FrameworkStatus.NOT_SUPPORT:
                    sranipalResultConfirmMenuController.SetEyeTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.NotSupport);
                    eyeCheckResult += "<color=#61656B>" + UpdateText(statusNotDetected, "Not support") + "</color>";
                    break;
            }
            // The lip status maps the same way, with only WORKING, ERROR and STOP handled.
            switch (VRMeetingSRanipalInitializer.instance.GetLipTrackingStatus())
            {
                case SRanipal_Lip_Framework.FrameworkStatus.WORKING:
                    sranipalResultConfirmMenuController.SetLipTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Succeed);
                    lipCheckResult += "<color=#00B4E1>" + UpdateText(statusWorking, "Working") + "</color>";
                    break;
                case SRanipal_Lip_Framework.FrameworkStatus.ERROR:
                case SRanipal_Lip_Framework.FrameworkStatus.STOP:
                    sranipalResultConfirmMenuController.SetLipTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Failed);
                    lipCheckResult += "<color=#E84F61>" + UpdateText(statusFailed, "Fail") + "</color>";
                    break;
            }
            
            // Only a confirm callback is registered, matching the single Continue button.
            sranipalResultConfirmMenuController.SetConfirmedCallback(OnResultConfirmed);
            // Move sranipalResultConfirmMenuController to the front of player
            sranipalResultConfirmMenuController.SetAlwaysMoveInFrontOfPlayer(true);
            sranipalResultConfirmMenuController.AlwaysFollowUser(false, Vector3.zero);
            VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(sranipalResultConfirmMenuController.transform, 2.5f);
            // The menu is opened only after its content, callbacks and placement are set.
            sranipalResultConfirmMenuController.Open();

            // Joins the two status lines with a "<br>" break for the mirrored message menu.
            string resultInfo = eyeCheckResult + "<br>" + lipCheckResult;
            // show common message dialog window
            EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(UpdateText(title, "Title"), UpdateText("", resultInfo), "STRING_MessageMenu_Message_InitSRanipal", 
                                    CommonMessageDlgCanvasController.DlgType.OnlyConfirm, CommonMessageDlgCanvasController.DlgGoal.None, 
                                    VRMeetingDialogManager.DialogType.Confirm,
                                    btnText, "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"));
        }
        /// <summary>
        /// Shared by both result menus. It closes the mirrored menu, closes and destroys the result
        /// menu, then advances the state.
        /// </summary>
        private void OnResultConfirmed()
        {
            Debug.LogError("[VRMeetingCheckFacialTrackingState::ShowSucceedDialog]");

            if(sranipalResultConfirmMenuController != null)
            {
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));

                sranipalResultConfirmMenuController.Close();
                Object.Destroy(sranipalResultConfirmMenuController.gameObject);
            }
            GotoNextState();
        }

        /// <summary>
        /// Registered only by ShowFailedDialog for its Quit button. It tears down the same way but
        /// calls Application.Quit instead of advancing.
        /// </summary>
        private void OnResultRejected()
        {
            if(sranipalResultConfirmMenuController != null)
            {
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));

                sranipalResultConfirmMenuController.Close();
                Object.Destroy(sranipalResultConfirmMenuController.gameObject);
            }
            Application.Quit();
        }

        /// <summary>
        /// Builds the same content as ShowSucceedDialog, but adds a Quit button, a cancel callback
        /// and a ConfirmCancel dialog type, so the user can continue without tracking or leave.
        /// </summary>
        private void ShowFailedDialog()
        {
            Debug.Log("[VRMeetingCheckFacialTrackingState::ShowFailedDialog]");

            if(sranipalResultConfirmMenuController == null)
            {
                // This prefab is the confirm-or-cancel variant, needed for the Quit button.
                var confirmMenu = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.MenuPrefabsCategory.sranipalConfirmOrCancelMessageMenuPrefab);
                sranipalResultConfirmMenuController = confirmMenu.GetComponent<SRanipalConfirmMessageMenuController>();
            }

            string title  = "STRING_MessageMenu_Title_SRanipalStatus";
            string message = "STRING_MessageMenu_Message_SRanipalStatus_Failed";
            string btnText = "STRING_MessageMenu_Btn_Continue";
            string btnText2 = "STRING_MessageMenu_Button_Quit";

            
            string eyeLabel = "STRING_MessageMenu_SRanipalStatue_EyeTracking";
            string lipLabel = "STRING_MessageMenu_SRanipalStatue_LipTracking";
            string statusWorking = "STRING_MessageMenu_SRanipalStatus_Working";
            string statusFailed = "STRING_MessageMenu_SRanipalStatus_Failed";
            string statusNotDetected = "STRING_MessageMenu_SRanipalStatus_NotDetected";

            sranipalResultConfirmMenuController.SetTitle(title);
            sranipalResultConfirmMenuController.SetMessage(message, "");
            sranipalResultConfirmMenuController.SetConfirmButtonText(btnText);
            sranipalResultConfirmMenuController.SetCancelButtonText(btnText2);

            sranipalResultConfirmMenuController.SetEyeLabelText(eyeLabel);
            sranipalResultConfirmMenuController.SetLipLabelText(lipLabel);
            sranipalResultConfirmMenuController.SetTrackingResultText(statusWorking, statusFailed, statusNotDetected);

            string eyeCheckResult = UpdateText(eyeLabel, "Eye tracking") + " - ";
            string lipCheckResult = UpdateText(lipLabel, "Lip tracking") + " - ";
            switch (VRMeetingSRanipalInitializer.instance.GetEyeTrackingStatus())
            {
                case SRanipal_Eye_Framework.FrameworkStatus.WORKING:
                    sranipalResultConfirmMenuController.SetEyeTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Succeed);
                    eyeCheckResult += "<color=#00B4E1>" + UpdateText(statusWorking, "Working") + "</color>";
                    break;
                case SRanipal_Eye_Framework.FrameworkStatus.STOP:
                case SRanipal_Eye_Framework.FrameworkStatus.ERROR:
                    sranipalResultConfirmMenuController.SetEyeTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Failed);
                    eyeCheckResult += "<color=#E84F61>" + UpdateText(statusFailed, "Fail") + "</color>";
                    break;
                case SRanipal_Eye_Framework.FrameworkStatus.NOT_SUPPORT:
                    sranipalResultConfirmMenuController.SetEyeTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.NotSupport);
                    eyeCheckResult += "<color=#61656B>" + UpdateText(statusNotDetected, "Not support") + "</color>";
                    break;
            }
            switch (VRMeetingSRanipalInitializer.instance.GetLipTrackingStatus())
            {
                case SRanipal_Lip_Framework.FrameworkStatus.WORKING:
                    sranipalResultConfirmMenuController.SetLipTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Succeed);
                    lipCheckResult += "<color=#00B4E1>" + UpdateText(statusWorking, "Working") + "</color>";
                    break;
                case SRanipal_Lip_Framework.FrameworkStatus.ERROR:
                case SRanipal_Lip_Framework.FrameworkStatus.STOP:
                    sranipalResultConfirmMenuController.SetLipTrackingResult(SRanipalConfirmMessageMenuController.SRanipalInitResult.Failed);
                    lipCheckResult += "<color=#E84F61>" + UpdateText(statusFailed, "Fail") + "</color>";
                    break;
            }
            sranipalResultConfirmMenuController.SetConfirmedCallback(OnResultConfirmed);
            // Cancel leads to OnResultRejected, which exits the application.
            sranipalResultConfirmMenuController.SetCanceledCallback(OnResultRejected);
            // Move sranipalResultConfirmMenuController to the front of player
            sranipalResultConfirmMenuController.SetAlwaysMoveInFrontOfPlayer(true);
            sranipalResultConfirmMenuController.AlwaysFollowUser(false, Vector3.zero);
            VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(sranipalResultConfirmMenuController.transform, 2.5f);
            sranipalResultConfirmMenuController.Open();

            string resultInfo = eyeCheckResult + "<br>" + lipCheckResult;
            // show common message dialog window
            EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(UpdateText(title, "Title"), UpdateText("", resultInfo), "STRING_MessageMenu_Message_InitSRanipal", 
                                    CommonMessageDlgCanvasController.DlgType.ConfirmCancel, CommonMessageDlgCanvasController.DlgGoal.None, 
                                    VRMeetingDialogManager.DialogType.ConfirmCancel,
                                    btnText, btnText2));
        }

        /// <summary>
        /// Shows the consent prompt that starts facial tracking (OnConfirmed) or turns the setting
        /// off (OnCanceled).
        /// </summary>
        private void ShowDialog()
        {
            if (commonDailogController == null)
            {
                // Created once at a fixed world position and rotation and scaled up five times;
                // its content is filled in later through the Open callback.
                var commonDialog = Object.Instantiate(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0, 180, 0));
                commonDialog.transform.localScale = Vector3.one * 5;
                commonDailogController = commonDialog.GetComponent<NewLobbyCommonDailogController>();
            }
            string dialogTitleLocalizationKey = "STRING_MessageMenu_Title_InitSRanipal";
            string dialogMessageLocalizationKey = "STRING_MessageMenu_Message_InitSRanipal";
            string dialogConfirmBtnKey = "STRING_MessageMenu_Btn_Continue";
            string dialogCancelBtnKey = "STRING_MessageMenu_Btn_Cancel";

            // Titles, texts and callbacks are applied inside the callback passed to Open.
            commonDailogController.Open(()=>{
                commonDailogController.InitCommonDialog(dialogTitleLocalizationKey, "Title", dialogMessageLocalizationKey, "Content",
                                                        dialogConfirmBtnKey, "Continue",
                                                        dialogCancelBtnKey, "Cancel",
                                                        OnConfirmed, OnCanceled);
            });
            // Mirrors the prompt as a ConfirmCancel common message menu, with localized text and
            // fallbacks.
            EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(UpdateText(dialogTitleLocalizationKey, "Title"), UpdateText(dialogMessageLocalizationKey, "Content"), dialogMessageLocalizationKey, 
                                        CommonMessageDlgCanvasController.DlgType.ConfirmCancel, CommonMessageDlgCanvasController.DlgGoal.None, VRMeetingDialogManager.DialogType.ConfirmCancel,
                                        dialogConfirmBtnKey, dialogCancelBtnKey));
        }

        /// <summary>
        /// Handles consent: starts SRanipal, tears down the prompt and its mirrored menu, then
        /// waits for the tracking result.
        /// </summary>
        private void OnConfirmed()
        {
            Debug.Log("[VRMeetingCheckFacialTrackingState::OnConfirmed]");

            Debug.Log("[VRMeetingCheckFacialTrackingState::OnConfirmed] Start SRanipal eye and lip tracking.");
            // SRanipal must start before the coroutine begins, because the coroutine's wait loop
            // relies on the statuses leaving STOP.
            VRMeetingSRanipalInitializer.instance.StartSRanipal();
            
            if(commonDailogController != null)
            {
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
                commonDailogController.Close();
                Object.Destroy(commonDailogController.gameObject);
            }

            StartCoroutine(ShowSRanipalResultDialog());
        }

        /// <summary>
        /// Handles refusal: stores facialTracking as false locally and on the server, removes the
        /// prompt, then advances.
        /// </summary>
        private void OnCanceled()
        {
            Debug.Log("[VRMeetingCheckFacialTrackingState::OnCanceled]");

            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.facialTracking = false;
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
            // destroy dialog
            if (commonDailogController != null)
            {
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
                commonDailogController.Close();
                Object.Destroy(commonDailogController.gameObject);
            }
            GotoNextState();
        }


        /// <summary>
        /// Looks up a localization key and returns the given default when the lookup yields null or
        /// empty.
        /// </summary>
        private string UpdateText(string key, string defaultText)
        {
            string localizedText = LanguageManager.Instance.GetTextValue(key);
            // For example, if the lookup for the eye-tracking label key returns empty, "Eye
            // tracking" is used instead.
            if (string.IsNullOrEmpty(localizedText))
            {
                return defaultText;
            }
            else
            {
                return localizedText;
            }
        }
    }
}
