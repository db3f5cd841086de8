//using ApplicationConstant;
using VRMeeting.Events.UI;
//using VRMeeting.Events.ViewerMode;
using VRMeeting.Menu;
using SmartLocalization;
using CommonComponent;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// Shared message dialog driven by the event bus. An open event fills in the title, message,
    /// buttons and optional check box, then shows UIRoot. A close event hides it. Button, overlay
    /// and back presses are sent back as bus events with this controller as the sender.
    /// </summary>
    public class CommonMessageDlgCanvasController : MenuController
    {
        /// <summary>
        /// The whole visible dialog. Its active state is what IsDialogDisplaying reports.
        /// </summary>
        public GameObject UIRoot;

        [Header("Buttons")]
        public GameObject confirmBtn;
        public GameObject cancelBtn;
        /// <summary>
        /// Optional check box. It is reset to off on every open, and its changes are forwarded only
        /// while it is active in the hierarchy.
        /// </summary>
        [SerializeField] private Toggle extendCheckToggle;

        [Header("texts")]
        public TextMeshProUGUI message;
        public TextMeshProUGUI title;

        /// <summary>
        /// When set, the message label's height is fitted to its text each time a dialog opens.
        /// </summary>
        [Header("Portrait UI Settings")]
        [SerializeField] private bool isPortraitUi = false;

        /// <summary>
        /// Filled by SetMenuView. OnEnable and every open call use it, so the view must already be
        /// assigned when the component is enabled.
        /// </summary>
        private CommonMessageDlgCanvasView commonMessageDlgCanvasView;
        /// <summary>
        /// Decides whether an overlay or back press counts as confirm or as cancel.
        /// </summary>
        private bool isConfirmOnly = false;
        /// <summary>
        /// Goal of the dialog now shown. In VR mode, a close event with this same goal can hide the
        /// dialog in any state.
        /// </summary>
        private DlgGoal dialogGoal = DlgGoal.None;
        /// <summary>
        /// The menu that opened the current dialog. A close event that names a different menu is
        /// ignored.
        /// </summary>
        private MenuController vrMenu;
        /// <summary>
        /// Key of the current message. Some keys make overlay presses do nothing.
        /// </summary>
        private string messageKey = "";

        // For Portrait UI
        private readonly float minPortraitContentH = 50;

        /// <summary>
        /// Presses counted since the dialog was shown. When the count reaches this limit, the
        /// dialog hides itself even if no listener closes it.
        /// </summary>
        private readonly int MAX_CLICK_COUNT = 2;
        private int buttonClickCount = 0;
        public enum DlgGoal
        {
            None,
            // Non Vr InRoom
            NonVrInRoomQuit,
            NonVrInRoomMainScreenActive,
            NonVrInRoomWebViewScreenActive,

            // Non Vr UpSell
            NonVrUpSellLobbyUpSellDialog,
            NonVrUpSellLobbyUpSellAIODialog,

        };

        /// <summary>
        /// NoneBtn hides both buttons. OnlyConfirm shows only confirm and makes overlay and back
        /// presses confirm.
        /// </summary>
        public enum DlgType
        {
            ConfirmCancel,
            OnlyConfirm,
            NoneBtn
        };

        protected override void SetMenuView(MenuView view)
        {
            // The cast gives null if the view is some other MenuView type.
            commonMessageDlgCanvasView = view as CommonMessageDlgCanvasView;
        }

        protected override void CreateMenuModel() { }

        private void OnEnable()
        {
            // Reapplies the current language each time the object is enabled, before any new open
            // request arrives.
            commonMessageDlgCanvasView.OnLanguageChange();
            // Handlers are registered only while enabled, and OnDisable removes the same handlers,
            // so a disabled dialog reacts to no open or close events.
            EventBus.StartListeningEvent<OpenCommonMessageMenuEvent>(OnReceiveShowCommonMessageMenu);
            EventBus.StartListeningEvent<CloseCommonMessageMenuEvent>(OnReceiveCloseCommonMessageMenu);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<OpenCommonMessageMenuEvent>(OnReceiveShowCommonMessageMenu);
            EventBus.StopListeningEvent<CloseCommonMessageMenuEvent>(OnReceiveCloseCommonMessageMenu);
        }

        private void OnReceiveShowCommonMessageMenu(OpenCommonMessageMenuEvent nowEvent)
        {
            bool isHandleEvent = true;
            // In non-VR mode every open request is shown. In VR mode a request is shown only at
            // END_SCREEN or when its key is in the list below. For example, a sign-out message
            // shows in any VR state, while an unlisted key outside END_SCREEN is dropped.
            if (!VRSystem.instance.IsNonVRMode)
            {
                isHandleEvent = VRMeetingStateManager.instance.GetCurStateId() == VRMeetingState.END_SCREEN;
                if (
                    nowEvent.MessageKey == "STRING_ErrorHandling_UserLogin_InvalidAuthToken" ||
                    nowEvent.MessageKey == "STRING_ErrorHandling_UserLogin_AccountSuspended" ||
                    nowEvent.MessageKey == "STRING_Web_Request_Error_Invalid_Version" ||
                    nowEvent.MessageKey == "STRING_ErrorHandling_UserLogin_FreeUserTrial_NotSupportVR" ||
                    nowEvent.MessageKey == "STRING_ErrorHandling_UserLogin_NoUserPaidInfo" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_JoinWithViewerMode" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_Upgrade" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_UpgradeAIO" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_KickByOtherDevice" ||
                    nowEvent.MessageKey == "STRING_MessageMenu_Message_QuitAppAndSignOut" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_KickOtherDevice" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_RegisterDeviceFail" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_GetUserRemainingTimeFail" ||
                    nowEvent.MessageKey == "STRING_Business_Menu_Content_TrailEnd" ||
                    nowEvent.MessageKey == "STRING_MessageMenu_Message_InitSRanipal" ||
                    nowEvent.MessageKey == "PersonalSpaceMessage" ||
                    nowEvent.MessageKey == "STRING_MessageMenu_Message_SignOut")
                {
                    isHandleEvent = true;
                }
            }

            if (isHandleEvent == false)
            {
                return;
            }

            // The text is set before the portrait resize further down, because that resize
            // measures this text's preferred height.
            message.text = nowEvent.Message;
            title.text = nowEvent.Title;

            messageKey = nowEvent.MessageKey;
            vrMenu = nowEvent.vrMenu;

            // show button or not
            if (nowEvent.DlgType == DlgType.ConfirmCancel)
            {
                // Each of the three types sets both buttons and isConfirmOnly. Any other value
                // would leave them as the previous dialog set them.
                cancelBtn.SetActive(true);
                confirmBtn.SetActive(true);
                isConfirmOnly = false;
            }
            else if (nowEvent.DlgType == DlgType.NoneBtn)
            {
                cancelBtn.SetActive(false);
                confirmBtn.SetActive(false);
                isConfirmOnly = false;
            }
            else if (nowEvent.DlgType == DlgType.OnlyConfirm)
            {
                cancelBtn.SetActive(false);
                confirmBtn.SetActive(true);
                isConfirmOnly = true;
            }

            // Clears the check box so a tick from the previous dialog does not carry over.
            ResetCheckBoxObject();
            dialogGoal = nowEvent.DlgGoal;
            commonMessageDlgCanvasView.SetConfirmButtonText(nowEvent.ConfirmButtonTextKey);
            commonMessageDlgCanvasView.SetCancelButtonText(nowEvent.CancelButtonTextKey);
            // The button text keys are set before this language refresh so that the new keys get
            // localized.
            commonMessageDlgCanvasView.OnLanguageChange();
            UIRoot.SetActive(true);
            commonMessageDlgCanvasView.UpdateLayoutBySpecialLanguage();
            // The click counter restarts for every dialog, so the forced close counts only presses
            // on this one.
            buttonClickCount = 0;
            Debug.Log("[CommonMessageDlgCanvasController::OnReceiveShowCommonMessageMenu] UI Visible.");

            // Both check-box dialog types get the "don't show again" caption. The option type gets
            // the "apply setting" caption. All other types hide the check box.
            if (nowEvent.DialogOptionType == Dialog.VRMeetingDialogManager.DialogType.ConfirmWithCheckBox ||
                nowEvent.DialogOptionType == Dialog.VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBox)
            {
                var inputText = LanguageManager.Instance.GetTextValue("STRING_MessageMenu_CheckBox_DontShowAgain");
                commonMessageDlgCanvasView.SetExtendFieldText(inputText);
                commonMessageDlgCanvasView.SetExtendFieldActive(true);
            }
            else if (nowEvent.DialogOptionType == Dialog.VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBoxOption)
            {
                var inputText = LanguageManager.Instance.GetTextValue("STRING_MessageMenu_CheckBox_ApplySetting");
                commonMessageDlgCanvasView.SetExtendFieldText(inputText);
                commonMessageDlgCanvasView.SetExtendFieldActive(true);
            }
            else
            {
                commonMessageDlgCanvasView.SetExtendFieldActive(false);
            }

            if (isPortraitUi)
            {
                // The height is never below 50. A message whose preferred height is 30 is set to
                // 50, and one at 120 stays 120.
                float contentH = Mathf.Max(message.preferredHeight, minPortraitContentH);
                message.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentH);
            }
        }

        private void OnReceiveCloseCommonMessageMenu(CloseCommonMessageMenuEvent nowEvent)
        {
            // In VR mode a close is honoured if its goal matches the shown dialog's goal and is
            // not None, or if the state is one of the four listed. Otherwise the close is ignored.
            if (!VRSystem.instance.IsNonVRMode)
            {
                if (nowEvent.DlgGoal == DlgGoal.None || dialogGoal != nowEvent.DlgGoal)
                {
                    if (VRMeetingStateManager.instance.GetCurStateId() != VRMeetingState.END_SCREEN &&
                        VRMeetingStateManager.instance.GetCurStateId() != VRMeetingState.VrInRoomScreen &&
                        VRMeetingStateManager.instance.GetCurStateId() != VRMeetingState.StatusVideoScreen &&
                        VRMeetingStateManager.instance.GetCurStateId() != VRMeetingState.StatusSharedScreen)
                    {
                        return;
                    }
                }
            }

            // If the event names a menu, the dialog hides only when that same menu opened it. A
            // close with no menu hides whatever dialog is shown.
            if (nowEvent.vrMenu != null)
            {
                if (vrMenu != null && nowEvent.vrMenu.GetInstanceID() == vrMenu.GetInstanceID())
                {
                    Hide();
                }
                else
                {
                    return;
                }
            }
            
            Hide();
        }

        private void Hide()
        {
            Debug.Log("[CommonMessageDlgCanvasController::Hide] ");
            // Clearing the goal, key and menu means later close events are no longer matched
            // against the dialog that was just hidden.
            dialogGoal = DlgGoal.None;
            messageKey = "";
            vrMenu = null;
            UIRoot.SetActive(false);
        }

        /// <summary>
        /// The parameter is only logged. The same event is raised whether the press came from a
        /// button, the overlay or back.
        /// </summary>
        public void OnConfirmClick(bool isConfirmOnly)
        {
            Debug.Log("[CommonMessageDlgCanvasController::OnConfirmClick] isConfirmOnly:" + isConfirmOnly);
            // Raises the event first. This method never hides the dialog itself; only the click
            // count can do that here.
            EventBus.TriggerEvent<CommonConfirmMenuClickedEvent>(new CommonConfirmMenuClickedEvent(this));
            HandleButtonClickCountLogic();
        }

        public void OnCancelClick()
        {
            Debug.Log("[CommonMessageDlgCanvasController::OnCancelClick] ");
            EventBus.TriggerEvent<CommonCancelMenuClickedEvent>(new CommonCancelMenuClickedEvent(this));
            HandleButtonClickCountLogic();
        }

        /// <summary>
        /// Overlay press. The listed kick and device-registration messages ignore it, so they can
        /// only be answered with a button.
        /// </summary>
        public void OnBlackCanvasClick()
        {
            Debug.Log("[CommonMessageDlgCanvasController::OnBlackCanvasClick] ");
            if (messageKey == "STRING_Business_Menu_Content_KickByOtherDevice" ||
                messageKey == "STRING_Business_Menu_Content_KickOtherDevice" ||
                messageKey == "STRING_Business_Menu_Content_RegisterDeviceFail")
            {
                Debug.Log("[CommonMessageDlgCanvasController::OnBlackCanvasClick] Don't handle this event by overlay click. value:" + messageKey);
                return;
            }

            if (isConfirmOnly)
            {
                OnConfirmClick(true);
            }
            else
            {
                OnCancelClick();
            }
        }

        /// <summary>
        /// A back press uses the same confirm-or-cancel choice as the overlay, but with no key
        /// exceptions.
        /// </summary>
        public void HandleBackButtonClick()
        {
            Debug.Log("[CommonMessageDlgCanvasController::HandleBackButtonClick] ");
            if (isConfirmOnly)
            {
                OnConfirmClick(true);
            }
            else
            {
                OnCancelClick();
            }
        }

        /// <summary>
        /// Passes the check state on to listeners only while the toggle is active in the hierarchy.
        /// In every other case it only logs an error.
        /// </summary>
        public void OnCheckBoxSelect(bool isCheck)
        {
            Debug.Log("[CommonMessageDlgCanvasController::OnCheckBoxSelect] isCheck:" + isCheck);
            if (extendCheckToggle != null )
            {
                if (extendCheckToggle.gameObject.activeInHierarchy)
                {
                    EventBus.TriggerEvent<CommonCheckBoxSelectedEvent>(new CommonCheckBoxSelectedEvent(this, isCheck));
                }
                else
                {
                    Debug.LogError("[CommonMessageDlgCanvasController::OnCheckBoxSelect] Don't send event because object is disable.");
                }
            }
            else
            {
                Debug.LogError("[CommonMessageDlgCanvasController::OnCheckBoxSelect] Can't find target component");
            }
        }

        private void ResetCheckBoxObject()
        {
            // Sets isOn directly. Whether the toggle's own change callback fires depends on
            // whether the value actually changes.
            SetToogleOn(extendCheckToggle, false);
        }

        private void SetToogleOn(Toggle toggle, bool value)
        {
            if (toggle != null)
            {
                toggle.isOn = value;
            }
        }

        public bool IsConfirmOnly { get { return isConfirmOnly; } }
        /// <summary>
        /// Reports UIRoot's own active flag, not whether a parent object is also active.
        /// </summary>
        public bool IsDialogDisplaying { get { return UIRoot.activeSelf; } }
        public DlgGoal DialogGoal { get { return dialogGoal; } }

        private void HandleButtonClickCountLogic()
        {
            // For example, the first press makes the count 1 and the dialog stays open. The second
            // press makes it 2 and Hide runs.
            buttonClickCount++;
            if (buttonClickCount >= MAX_CLICK_COUNT)
            {
                Debug.LogError("[CommonMessageDlgCanvasController::OnCheckBoxSelect] Unexpect case, click count too much, force close UI.");
                Hide();
            }
        }
    }
}
