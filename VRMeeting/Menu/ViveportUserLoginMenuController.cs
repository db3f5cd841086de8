/*
 * Runs the sign-in form. The user taps a field and types on the shared multi-language keyboard,
 * and the text goes into both the login model and the view. Confirm checks both fields and hands
 * the id, the password and the keep flag to ConfirmedCallback. The login button is off while
 * typing, while a legal page is open and while a sign-in is pending. ResetMenuState turns it back
 * on unless a failed network check set IsForceDisable. The menu also opens legal pages, a log
 * upload menu, and the dialogs for creating an account or resetting a password.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using Photon.Pun;
using UnityEngine;
using VRMeeting.Events.UerLoginEvent;
using VRMeeting.Events.UI;
using VRMeeting.NewLobby;
using VRMeeting.Events.WebRequest;
using UnityEngine.UI;

namespace VRMeeting.Menu {
    public class ViveportUserLoginMenuController : MenuController {
        /// <summary>
        /// Says which field keyboard output is written to; None drops it.
        /// </summary>
        private enum FocusTextField {
            ViveportId,
            Password,
            None
        }

        [SerializeField]
        private Transform keyboardSpawnPostion;
        [SerializeField]
        private Transform LegalMenuSpawnPostion;
        [SerializeField]
        private Transform PrivacyMenuSpawnPostion;
        [SerializeField]
        private Transform AccountsTermsAndConditionsMenuSpawnPostion;
        [SerializeField]
        private GameObject ClosedKeyboardCollider;
        [SerializeField]
        private Transform SendLogMenuSpawnPostion;
        /// <summary>
        /// Both are assigned through the CreateMenuModel and SetMenuView overrides and used by
        /// almost every method, so they must be set before the object is first enabled.
        /// </summary>
        private ViveportLoginMenuModel loginMenuModel;
        private ViveportUserLoginMenuView userLoginMenuView;
        private FocusTextField focusTextField = FocusTextField.None;

        /// <summary>
        /// Set when the network check failed; while it is true, ResetMenuState leaves the login
        /// button off. Only an OnEnable with a passing check or a ResetViveportLoginUiEvent clears
        /// it.
        /// </summary>
        private bool IsForceDisable;

        /// <summary>
        /// One dialog at a time: it is made on first use, reused while it exists, and destroyed and
        /// set to null by each confirm handler.
        /// </summary>
        private NewLobbyCommonDailogController commonDailogController;
        /// <summary>
        /// While this refers to a live menu, a second help menu is refused; Unity's null check
        /// becomes true once that menu's object is destroyed.
        /// </summary>
        private UploadLogMenuController uploadLogMenuController;
        /// <summary>
        /// Receives the id, the password and the keep-account flag, in that order, once confirm
        /// passes the empty check.
        /// </summary>
        public Action<string, string, bool> ConfirmedCallback { get; set; }

        private void Start()
        {
            userLoginMenuView.SetOriginDefaultColor();
        }

        private void OnEnable()
        {
            CommonComponent.EventBus.StartListeningEvent<UserLoginEvent>(OnUserLoginEvent);
            CommonComponent.EventBus.StartListeningEvent<NetworkCheckingEvent>(OnNetworkCheckingEvent);
            CommonComponent.EventBus.StartListeningEvent<ResetViveportLoginUiEvent>(OnResetViveportLoginUiEvent);

            CommonComponent.EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));

            userLoginMenuView.Setup();

            // After a failed network check, the menu stays locked and returns early, leaving the
            // password and the keyboard as they were.
            if (VRMeetingNetworkCheckingManager.instance.IsCheckedFailed())
            {
                IsForceDisable = true;
                userLoginMenuView.SetLoginButtonActive(false);
                return;
            }

            IsForceDisable = false;
            // Otherwise the password is cleared on every enable and the keyboard is closed, which
            // also clears the field focus.
            ResetMenuState();
            SetPassword(string.Empty);
            CloseKeyboard();
        }

        private void OnDisable()
        {
            // Mirrors OnEnable: the same three listeners are removed and focus is given up, so a
            // hidden menu answers no events.
            CommonComponent.EventBus.StopListeningEvent<NetworkCheckingEvent>(OnNetworkCheckingEvent);
            CommonComponent.EventBus.StopListeningEvent<UserLoginEvent>(OnUserLoginEvent);
            CommonComponent.EventBus.StopListeningEvent<ResetViveportLoginUiEvent>(OnResetViveportLoginUiEvent);
            CommonComponent.EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));

            CloseKeyboard();
        }

        public void OnApplicationQuitButtonClicked()
        {
            Application.Quit();
        }

        private void OnNetworkCheckingEvent(NetworkCheckingEvent networkCheckingFailedEvent)
        {
            // Only failure is handled; a later success does not turn the login button back on by
            // itself.
            if (!networkCheckingFailedEvent.IsSuccess)
            {
                Debug.LogFormat("[ViveportUserLoginMenuController:OnNetworkCheckingEvent] network failed, msg:{0}",
                    networkCheckingFailedEvent.Message);
                CloseKeyboard();
                userLoginMenuView.SetLoginButtonActive(false);
                IsForceDisable = true;
            }
        }

        private void OnUserLoginEvent(UserLoginEvent loginEvent)
        {
            // The values go into the model only, not into the view fields, and confirm then runs
            // as if clicked; empty values end in the empty-field error.
            loginMenuModel.ViveportId = loginEvent.userName;
            loginMenuModel.Password = loginEvent.pwd;
            loginMenuModel.IsKeepViveportId = loginEvent.isKeepAccount;
            OnConfirmClicked();
        }

        private void OnResetViveportLoginUiEvent(ResetViveportLoginUiEvent inEvent)
        {
            Debug.Log("[ViveportUserLoginMenuController::OnResetViveportLoginUiEvent]");
            IsForceDisable = false;
            ResetMenuState();
        }

        private void OnInputDirty(bool isDirty)
        {
            // Forwards the keyboard's dirty flag as its enter-key state.
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetEnterKeyPressed(isDirty);  
        }

        private void OpenKeyboard()
        {
            // The keyboard is keyed by this object's instance id, so a second open reuses the same
            // keyboard. It is spawned at the keyboard anchor, scaled 0.0015 and turned (30, 180,
            // 0), with CloseKeyboard as its close handler.
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.CreateOrReOpenKeyboard(gameObject.GetInstanceID(),
                keyboardSpawnPostion.transform.position, Vector3.one * 0.0015f,
                new Vector3(30f, 180f, 0f),
                CurrentKeyboardPlace.Lobby, true, CloseKeyboard, OnKeyboardKeyPressed,OnInputDirty);

            // Input is fixed to English, with the space button off.
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance
                .SetKeyboardLanguage(KeyboardLanguageType.ENG);

            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance
                .SetWhiteSpaceButtonEnabled(false);

            // ClosedKeyboardCollider is shown only while the keyboard is open; CloseKeyboard hides
            // it.
            if (ClosedKeyboardCollider)
            {
                ClosedKeyboardCollider.SetActive(true);
            }
        }

        public void CloseKeyboard()
        {
            // Closing always turns the login button back on unless force disabled, and clears both
            // field highlights.
            ResetMenuState();

            focusTextField = FocusTextField.None;
            UpdateTextFieldFocus();

            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.CloseKeyboard(gameObject.GetInstanceID());

            if (ClosedKeyboardCollider)
            {
                ClosedKeyboardCollider.SetActive(false);
            }
        }

        private void OnKeyboardStringChanged(string inputString)
        {
            switch (focusTextField)
            {
                case FocusTextField.ViveportId:
                    SetViveportId(inputString);
                    break;
                case FocusTextField.Password:
                    SetPassword(inputString);
                    break;
                case FocusTextField.None:
                    Debug.Log("[ViveportUserLoginMenuController:OnKeyboardStringChanged] FocusTextField.None");
                    break;
            }
        }

        private void OnKeyboardKeyPressed(MultiLanguageKeyboardBaseController.KeyType keyType, string enterString)
        {
            // OUTPUT writes the keyboard text into the focused field. ENTER writes an empty
            // string, so with the password focused, ENTER leaves the password empty. Both then
            // close the keyboard; other key types are ignored.
            if (keyType == MultiLanguageKeyboardBaseController.KeyType.OUTPUT)
            {
                OnKeyboardStringChanged(enterString);
                CloseKeyboard();
            }
            else if (keyType == MultiLanguageKeyboardBaseController.KeyType.ENTER)
            {
                OnKeyboardStringChanged(string.Empty);
                CloseKeyboard();
            }
        }

        protected override void CreateMenuModel()
        {
            loginMenuModel = new ViveportLoginMenuModel();
        }

        protected override void SetMenuView(MenuView view)
        {
            userLoginMenuView = view as ViveportUserLoginMenuView;
        }

        private void ResetMenuState()
        {
            // Skipped while force disabled, so a network failure keeps the button off and leaves
            // the loading circle as it was.
            if (!IsForceDisable)
            {
                userLoginMenuView.SetLoginButtonActive(true);
                userLoginMenuView.SetLogingLoadingCircleActive(false);
            }
        }

        public void SetErrorMessageText(string errorMessage, int errorCode)
        {
            // Shows the message and then resets, so after a failed sign-in the button returns and
            // the loading circle hides.
            userLoginMenuView.SetErrorMessageText(errorMessage, errorCode);
            ResetMenuState();
        }

        public void OnConfirmClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());

            // Both fields must be non-empty; otherwise the empty-field message key is shown with
            // code -1 and the button comes back.
            if (string.IsNullOrEmpty(loginMenuModel.ViveportId) || string.IsNullOrEmpty(loginMenuModel.Password))
            {
                SetErrorMessageText("STRING_ErrorHandling_UserLogin_EmptyEmailPassword", -1);
            }
            else
            {
                // The button stays off and the loading circle stays on until SetErrorMessageText,
                // a reset event or a keyboard close resets the state.
                userLoginMenuView.SetLoginButtonActive(false);
                userLoginMenuView.SetLogingLoadingCircleActive(true);
                ConfirmedCallback?.Invoke(loginMenuModel.ViveportId, loginMenuModel.Password, loginMenuModel.IsKeepViveportId);
            }
        }

        public void OnViveportIdTextboxClicked()
        {
            userLoginMenuView.SetDefaultColorToOrigin();

            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());

            // Login is switched off while typing; the keyboard opens as public and pre-filled with
            // the current id, so edits continue from it.
            userLoginMenuView.SetLoginButtonActive(false);
            focusTextField = FocusTextField.ViveportId;
            UpdateTextFieldFocus();
            OpenKeyboard();
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivate(false);
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetText(loginMenuModel.ViveportId);
        }

        public void OnPasswordTextboxClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());

            // The password keyboard is private with its text hidden, and it starts from the
            // current password.
            userLoginMenuView.SetLoginButtonActive(false);
            focusTextField = FocusTextField.Password;
            UpdateTextFieldFocus();
            OpenKeyboard();
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivate(true);
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivateTextVisible(false);
            CommonComponent.ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetText(loginMenuModel.Password);
        }

        public void SetDefaultColorToError()
        {
            userLoginMenuView.SetDefaultColorToError();
        }
        
        public void SetUserNameInputBorderNormal()
        {
            userLoginMenuView.SetUserNameInputBorderNormal();
        }
        
        public void OnKeepViveportIDCheckboxClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());

            // Flips the stored flag and updates the checkbox through SetKeepViveportID.
            SetKeepViveportID(!loginMenuModel.IsKeepViveportId);
        }

        public void OnPrivacyBtnClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());
            // Login is off while the legal page is open; ResetMenuState is handed over as the
            // close callback to turn it back on.
            userLoginMenuView.SetLoginButtonActive(false);
            Debug.Log("[ViveportUserLoginMenuController:OnPrivacyBtnClicked]");
            VRMeetingLegalInfoManager.instance.OpenLegalInfo(VRMeetingLegalInfoManager.LegalInfoType.Privacy_Policy,
                PrivacyMenuSpawnPostion, ResetMenuState);
        }

        /// <summary>
        /// EULA, service agreement, account terms and terms of use all open at
        /// LegalMenuSpawnPostion; only privacy has its own anchor.
        /// </summary>
        public void OnEULABtnClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());
            userLoginMenuView.SetLoginButtonActive(false);
            Debug.Log("[ViveportUserLoginMenuController:OnEULABtnClicked]");
            VRMeetingLegalInfoManager.instance.OpenLegalInfo(VRMeetingLegalInfoManager.LegalInfoType.EULA,
                LegalMenuSpawnPostion, ResetMenuState);
        }
        
        public void OnServiceAgreementTextClick()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());
            userLoginMenuView.SetLoginButtonActive(false);
            Debug.Log("[ViveportUserLoginMenuController:OnServiceAgreementBtnClicked]");
            VRMeetingLegalInfoManager.instance.OpenLegalInfo(VRMeetingLegalInfoManager.LegalInfoType.Service_Agreement,
                LegalMenuSpawnPostion, ResetMenuState);
        }
        
        public void OnAccountTermsAndConditionsBtnClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());
            userLoginMenuView.SetLoginButtonActive(false);
            Debug.Log("[ViveportUserLoginMenuController:OnBRARIBEXAccountsTermsAndConditionsBtnClicked]");
            VRMeetingLegalInfoManager.instance.OpenLegalInfo(VRMeetingLegalInfoManager.LegalInfoType.HTC_Accounts_Terms_and_conditions,
                LegalMenuSpawnPostion, ResetMenuState);
        }

        public void OnTermsOfUseBtnClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuItemSelectEvent());
            userLoginMenuView.SetLoginButtonActive(false);
            Debug.Log("[ViveportUserLoginMenuController:OnTermsOfUseBtnClicked]");
            VRMeetingLegalInfoManager.instance.OpenLegalInfo(VRMeetingLegalInfoManager.LegalInfoType.Terms_of_Use,
                LegalMenuSpawnPostion, ResetMenuState);
        }

        public void OnNeedHelpBtnClicked()
        {
            // Only one help menu can be open at a time; a second click while one exists logs an
            // error and does nothing.
            if (uploadLogMenuController != null)
            {
                Debug.LogError("[ViveportUserLoginMenuController:OnNeedHelpBtnClicked] Previous upload log menu is not closed.");
                return;
            }
            // The menu is parented to SendLogMenuSpawnPostion, and its camera rig tracking is
            // switched off.
            var uploadLogMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.uploadLogMenuPrefab,
                SendLogMenuSpawnPostion);
            uploadLogMenuController = uploadLogMenu.GetComponent<UploadLogMenuController>();
            if (uploadLogMenuController != null)
            {
                uploadLogMenuController.TrackCameraRig(false);
            }
        }

        public void SetKeepViveportID(bool value)
        {
            loginMenuModel.IsKeepViveportId = value;
            // The view reads the stored flag back, so the checkbox always matches the model.
            userLoginMenuView.SetKeepAccount(loginMenuModel.IsKeepViveportId);
        }

        public void SetViveportId(string viveportId)
        {
            loginMenuModel.ViveportId = viveportId;
            // Model and view text are updated together; SetPassword does the same for the
            // password.
            userLoginMenuView.SetViveportIdInputText(viveportId);
        }
        
        public void OnCreateNewAccountClicked()
        {
            // On the Hubble headset no browser page is opened; a notice dialog says where to go
            // instead.
            if (CommonComponent.VRSystem.instance.CurrentHeadSetDevice == CommonComponent.VRHeadSetDevice.Hubble)
            {
                //AIO URL is too long can't display
                Debug.Log("[ViveportUserLoginMenuController]: [OnCreateNewAccountClicked]: Avoid OpenURL");
                CreateConfirmDialogue(NoticeCreateNewAccountDialogueCallback);
                return;
            }
            
            // On other headsets the page opens in the system browser, and a dialog asks the user
            // to take off the headset and finish there.
            Application.OpenURL("https://accounts.example/login");
            CreateConfirmDialogue(CreateNewAccountDailogOpenComplete);
        }

        public void OnForgetPasswordClicked()
        {
            if (CommonComponent.VRSystem.instance.CurrentHeadSetDevice == CommonComponent.VRHeadSetDevice.Hubble)
            {
                Debug.Log("[ViveportUserLoginMenuController]: [OnForgetPasswordClicked]: Avoid OpenURL");
                CreateConfirmDialogue(NoticeForgetPasswordDialogueCallback);
                return;
            }
            Application.OpenURL("https://accounts.example/");
            CreateConfirmDialogue(ForgetPasswordDailogOpenComplete);
        }

        private void CreateConfirmDialogue(Action callback)
        {
            if (commonDailogController == null)
            {
                // Made once at a fixed world position, turned 180 degrees about y and scaled by 5;
                // later calls reuse it.
                var msgBoard = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard,
                    new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0f, 180f, 0f));
                msgBoard.transform.localScale = Vector3.one * 5; //error msg scale problem
                commonDailogController = msgBoard.GetComponent<NewLobbyCommonDailogController>();
            }

            // The callback passed in fills the dialog text through InitCommonDialog.
            commonDailogController.Open(callback);
        }

        //Create New BRARIBEX Account
        private void NoticeCreateNewAccountDialogueCallback()
        {
            // The OK action tears the dialog down; the second button's strings are empty and its
            // action is null.
            commonDailogController.InitCommonDialog(
                "STRING_UserLogin_Button_CreateNewAccount", "title",
                "STRING_UserLogin_Content_CreateNewAccount_AIO",
                "Go to accounts.example to create your BRARIBEX account.",
                "STRING_MessageMenu_Btn_OK", "OK",
                "", "",
                OnCreateNewAccountConfirmBtnClicked, null);
        }
        
        //Forget password
        private void NoticeForgetPasswordDialogueCallback()
        {
            commonDailogController.InitCommonDialog(
                "STRING_UserLogin_Button_ForgetPassword", "Forget password",
                "STRING_UserLogin_Content_ForgetPassword_AIO",
                "Go to the sign-in page at accounts.example and click “Forgot password” to reset your password.",
                "STRING_MessageMenu_Btn_OK", "OK",
                "", "",
                OnNoticeDialogueConfirmBtnClicked, null);
        }

        private void ForgetPasswordDailogOpenComplete()
        {
            commonDailogController.InitCommonDialog(
                "STRING_UserLogin_Button_ForgetPassword", "Forget password",
                "STRING_UserLogin_Content_ForgetPassword",
                "We've open the BRARIBEX account support site on your desktop, please take off your headset and finish the process there.",
                "STRING_MessageMenu_Btn_OK", "OK",
                "", "",
                OnForgetPasswordConfirmBtnClicked, null);
        }

        /// <summary>
        /// Closes, destroys and clears the reference, so the next CreateConfirmDialogue builds a
        /// new dialog; the other two confirm handlers do the same.
        /// </summary>
        private void OnNoticeDialogueConfirmBtnClicked()
        {
            commonDailogController.Close();
            Destroy(commonDailogController.gameObject);
            commonDailogController = null;
        }
        
        private void OnForgetPasswordConfirmBtnClicked()
        {
            commonDailogController.Close();
            Destroy(commonDailogController.gameObject);
            commonDailogController = null;
        }

        private void CreateNewAccountDailogOpenComplete()
        {
            commonDailogController.InitCommonDialog(
                "STRING_UserLogin_Button_CreateNewAccount", "title",
                "STRING_UserLogin_Content_CreateNewAccount_VR",
                "We’ve open the BRARIBEX account site on your desktop, please take off your headset and start the creation there.",
                "STRING_MessageMenu_Btn_OK", "OK",
                "", "",
                OnCreateNewAccountConfirmBtnClicked, null);
        }
        
        private void OnCreateNewAccountConfirmBtnClicked()
        {
            commonDailogController.Close();
            Destroy(commonDailogController.gameObject);
            commonDailogController = null;
        }

        private void SetPassword(string password)
        {
            loginMenuModel.Password = password;
            userLoginMenuView.SetPasswordInputText(password);
        }

        private string UpdateText(string key, string defaultText)
        {
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            // An empty or missing translation falls back to the given default text.
            return (string.IsNullOrEmpty(text)) ? defaultText : text;
        }

        private void UpdateTextFieldFocus()
        {
            // At most one field is highlighted, and None clears both.
            switch (focusTextField)
            {
                case FocusTextField.ViveportId:
                    userLoginMenuView.SetViveportIdTextFieldFocus(true);
                    userLoginMenuView.SetPasswordTextFieldFocus(false);
                    break;

                case FocusTextField.Password:
                    userLoginMenuView.SetViveportIdTextFieldFocus(false);
                    userLoginMenuView.SetPasswordTextFieldFocus(true);
                    break;

                case FocusTextField.None:
                    userLoginMenuView.SetViveportIdTextFieldFocus(false);
                    userLoginMenuView.SetPasswordTextFieldFocus(false);
                    break;
            }
        }

        public ViveportLoginMenuModel GetLoginModel()
        {
            // Returns the live model, not a copy, so changes made through it reach the next
            // confirm.
            return loginMenuModel;
        }
    }
}
