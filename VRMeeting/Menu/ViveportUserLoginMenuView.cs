/*
 * Runs a sign-in panel. It fills in localized labels and the version text, shows localized error
 * messages and broadcasts each one on the EventBus, and switches the loading indicator on or off.
 * It also enables the whole form, or disables and dims it. Awake caches the page's CanvasGroup,
 * which ShowMainLoginView later uses to dim the page. The username field's color can be switched
 * to errorColor and back; the original color is stored in defaultColor.
 */
using TMPro;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.UerLoginEvent;
using VRMeeting.Events.UI;

namespace VRMeeting.Menu
{
    public class ViveportUserLoginMenuView : MenuView
    {
        [SerializeField]
        private GameObject LoginPage;
        /// <summary>
        /// Taken from LoginPage in Awake, so it is null if LoginPage has no CanvasGroup.
        /// </summary>
        private CanvasGroup mainLoginCanvasGroup;
        [SerializeField]
        private TextMeshProUGUI SignInText;
        [SerializeField]
        private TextMeshProUGUI ErrorMessage;
        [SerializeField]
        private TextMeshProUGUI VersionText;
        [SerializeField]
        private CustomVRTextField UsernameField;
        [SerializeField]
        private CustomVRTextField PasswordField;
        [SerializeField]
        private CustomVRButton KeepAccountCheckBox;
        [SerializeField]
        private GameObject KeepAccountCheckBoxChecked;
        [SerializeField]
        private GameObject KeepAccountCheckBoxUnchecked;
        [SerializeField]
        private CustomVRButton SignInBtn;
        [SerializeField]
        private CustomVRButton AccountsTermAndConditionsBtn;
        [SerializeField]
        private CustomVRButton LegalBtn;
        [SerializeField]
        private CustomVRButton PrivacyInBtn;
        [SerializeField]
        private GameObject LoadingCircle;

        [SerializeField]
        private GameObject MenuCollider;

        [SerializeField]
        private Color errorColor;
        /// <summary>
        /// Filled by SetOriginDefaultColor, so that SetDefaultColorToOrigin can undo
        /// SetDefaultColorToError.
        /// </summary>
        private Color defaultColor;

        private void Awake()
        {
            mainLoginCanvasGroup = LoginPage.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Each key is looked up in the current language on every call, so calling this again after
        /// a language switch refreshes the labels and placeholders.
        /// </summary>
        private void ChangeLanguage()
        {
            VersionText.text = "v" + Version.GetFullVersion();
            SignInText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UserLogin_Label_SignIn");
            UsernameField.SetPlaceHolderText(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UserLogin_Textfield_ViveportId"));
            KeepAccountCheckBox.SetButtonText(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UserLogin_Checkbox_KeepAccount"));
            PasswordField.SetPlaceHolderText(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UserLogin_Textfield_Password"));
            SignInBtn.SetButtonText(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UserLogin_Button_SingIn"));
        }

        /// <summary>
        /// A null or empty key clears the message instead of being looked up. The event carries the
        /// text actually shown, so listeners get the localized string, or an empty one.
        /// </summary>
        public void SetErrorMessageText(string text, int errorCode)
        {
            if (string.IsNullOrEmpty(text))
            {
                ErrorMessage.text = string.Empty;
            }
            else
            {
                ErrorMessage.text = SmartLocalization.LanguageManager.Instance.GetTextValue(text);
            }

            EventBus.TriggerEvent(new ViveportLoginErrMsgEvent(ErrorMessage.text, errorCode));
        }

        public void SetViveportIdInputText(string text)
        {
            UsernameField.SetText(text);
        }

        public void SetPasswordInputText(string text)
        {
            PasswordField.SetText(text);
        }

        public void SetLogingLoadingCircleActive(bool active)
        {
            LoadingCircle.SetActive(active);
        }

        public void SetLoginButtonActive(bool active)
        {
            ShowMainLoginView(active);
        }

        public void Setup()
        {
            ChangeLanguage();
            // Setup always clears any old error and raises an event with empty text and code -1.
            SetErrorMessageText(string.Empty, -1);
        }

        /// <summary>
        /// With false, every control is disabled, MenuCollider is deactivated and the page alpha
        /// drops to 0.5; true reverses all three. Most references are null-checked, so unassigned
        /// ones are skipped.
        /// </summary>
        private void ShowMainLoginView(bool enable)
        {
            SignInBtn?.SetEnableBtn(enable);
            LegalBtn?.SetEnableBtn(enable);
            PrivacyInBtn?.SetEnableBtn(enable);
            AccountsTermAndConditionsBtn?.SetEnableBtn(enable);
            UsernameField?.SetEnableTextField(enable);
            PasswordField?.SetEnableTextField(enable);
            KeepAccountCheckBox.SetEnableBtn(enable);

            MenuCollider?.SetActive(enable);
            // Unity's bool conversion is false for a missing or destroyed CanvasGroup, so the
            // alpha step is skipped then.
            if (mainLoginCanvasGroup)
            {
                mainLoginCanvasGroup.alpha = enable ? 1.0f : 0.5f;
            }
        }

        public void SetViveportIdTextFieldFocus(bool enable)
        {
            UsernameField.SetAlwaysHightligh(enable);
        }

        /// <summary>
        /// Must run before SetDefaultColorToOrigin; otherwise the restore applies an unset Color.
        /// </summary>
        public void SetOriginDefaultColor()
        {
            defaultColor = UsernameField.GetDefaultColor();
        }
        
        public void SetDefaultColorToError()
        {
            UsernameField.SetDefaultColor(errorColor);
        }
        
        public void SetUserNameInputBorderNormal()
        {
            UsernameField.SetBorderNormal();
        }

        public void SetDefaultColorToOrigin()
        {
            UsernameField.SetDefaultColor(defaultColor);
        }

        public void SetPasswordTextFieldFocus(bool enable)
        {
            PasswordField.SetAlwaysHightligh(enable);
        }

        /// <summary>
        /// Only swaps the two indicator objects, so exactly one is active; it does not change
        /// KeepAccountCheckBox itself.
        /// </summary>
        public void SetKeepAccount(bool enable)
        {
            KeepAccountCheckBoxChecked?.SetActive(enable);
            KeepAccountCheckBoxUnchecked?.SetActive(!enable);
        }
    }
}
