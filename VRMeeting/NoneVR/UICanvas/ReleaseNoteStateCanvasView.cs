/*
 * Runs the release note screen: it loads the note text into its label and localizes the confirm
 * button. On a language change it can also resize the confirm button so a longer localized label
 * still fits.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    public class ReleaseNoteStateCanvasView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI versionText;
        [SerializeField]
        private TextMeshProUGUI releaseNoteText;
        [SerializeField]
        private TextMeshProUGUI confirmBtnText;
        [SerializeField]
        private RectTransform confirmButtonRect;

        /// <summary>
        /// The button is resized after the new text is set so the fit is measured against the new
        /// label.
        /// </summary>
        public void OnLanguageChange()
        {
            confirmBtnText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_MessageMenu_Btn_Confirm");
            UpdateLayoutBySpecialLanguage();
        }

        /// <summary>
        /// The note is read through ReleaseNoteUtils, with the string preset to empty before the
        /// call.
        /// </summary>
        public void SetReleaseNote()
        {
            string note = string.Empty;
            ReleaseNoteUtils.LoadNoteFile(out note, true);
            releaseNoteText.text = note;
        }

        /// <summary>
        /// Exits early when no LanguageManager instance exists. Only the ru-RU culture triggers a
        /// resize, and only when both the text and its rect are assigned; other languages leave the
        /// button's existing size.
        /// </summary>
        private void UpdateLayoutBySpecialLanguage()
        {
            if (LanguageManager.Instance == null)
            {
                return;
            }

            SmartCultureInfo currentlyLoadedLanguage = LanguageManager.Instance.CurrentlyLoadedCulture;

            if (confirmBtnText != null && confirmButtonRect != null)
            {
                if (currentlyLoadedLanguage.languageCode == "ru-RU") 
                {
                    UGuiTextUtil.UpdateRectToFitText(confirmButtonRect, confirmBtnText, 40f);
                }
            }
        }
    }
}
