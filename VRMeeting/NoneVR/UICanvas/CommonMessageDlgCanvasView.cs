/*
 * Shows the localized confirm and cancel button texts of the non-VR common message dialog, plus an
 * optional extra line. Callers first store text keys with SetConfirmButtonText and
 * SetCancelButtonText. OnLanguageChange then looks those keys up in the SmartLocalization
 * LanguageManager. UpdateLayoutBySpecialLanguage resizes the button rects to fit the text that is
 * already set, so it has to run after OnLanguageChange.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the non-VR common message dialog: the localized button texts and the optional check box line.
    /// </summary>
    public class CommonMessageDlgCanvasView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI confirmBtnText;
        [SerializeField]
        private TextMeshProUGUI cancelBtnText;
        [SerializeField]
        private RectTransform confirmButtonRect;
        [SerializeField]
        private RectTransform cancelButtonRect;
        [SerializeField]
        private GameObject extendField;
        [SerializeField]
        private TextMeshProUGUI extendFieldText;

        /// <summary>
        /// These keys are used until a caller supplies others. They are looked up only in
        /// OnLanguageChange, so a new key appears on screen only after the next call to it.
        /// </summary>
        private string confirmButtonTextKey = "STRING_Viewer_MessageMenu_Btn_Confirm";
        private string cancelButtonTextKey = "STRING_MessageMenu_Btn_Cancel";

        public void SetConfirmButtonText(string textKey)
        {
            // A null or empty key is ignored, and the previous key stays in use.
            if (!string.IsNullOrEmpty(textKey))
            {
                confirmButtonTextKey = textKey;
            }
        }

        public void SetCancelButtonText(string textKey)
        {
            if (!string.IsNullOrEmpty(textKey))
            {
                cancelButtonTextKey = textKey;
            }
        }

        public void OnLanguageChange()
        {
            // Without a LanguageManager, both button texts keep whatever they already show.
            if (LanguageManager.Instance == null)
            {
                return;
            }
            if (confirmBtnText != null)
            {
                confirmBtnText.text = LanguageManager.Instance.GetTextValue(confirmButtonTextKey);
            }
            if (cancelBtnText != null)
            {
                cancelBtnText.text = LanguageManager.Instance.GetTextValue(cancelButtonTextKey);
            }
        }

        public void UpdateLayoutBySpecialLanguage()
        {
            if (LanguageManager.Instance == null || LanguageManager.Instance.CurrentlyLoadedCulture == null)
            {
                return;
            }
            // Only the ru-RU culture refits the rects to their texts. Other cultures leave the
            // rects as they are, so rects widened for ru-RU are not shrunk back here after a
            // switch to another language.
            if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ru-RU")
            {
                if (confirmButtonRect != null && confirmBtnText != null)
                {
                    UGuiTextUtil.UpdateRectToFitText(confirmButtonRect, confirmBtnText, 40f);
                }
                if (cancelButtonRect != null && cancelBtnText != null)
                {
                    UGuiTextUtil.UpdateRectToFitText(cancelButtonRect, cancelBtnText, 40f);
                }
            }
        }

        public void SetExtendFieldText(string text)
        {
            if (extendFieldText != null)
            {
                extendFieldText.text = text;
            }
        }

        public void SetExtendFieldActive(bool isActive)
        {
            if (extendField != null)
            {
                extendField.SetActive(isActive);
            }
        }
    }
}
