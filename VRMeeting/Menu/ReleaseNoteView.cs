/*
 * Sets the confirm button's localized label and the release note text, each only when its label is
 * assigned.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The release note menu: the note text and the confirm button in the user's language.
    /// </summary>
    public class ReleaseNoteView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI confirmButtonText;
        [SerializeField]
        private TextMeshProUGUI noteText;
        /// <summary>
        /// Localization key for the confirm button, replaceable in the inspector.
        /// </summary>
        [SerializeField]
        private string confirmButtonKey = "STRING_MessageMenu_Btn_Confirm";

        public void ChangeLanguage()
        {
            SetText(confirmButtonText, LanguageManager.Instance.GetTextValue(confirmButtonKey));
        }

        public void SetNoteMessage(string message)
        {
            // The message is shown as given, not looked up in the localization table.
            SetText(noteText, message);
        }

        private static void SetText(TextMeshProUGUI text, string value)
        {
            // An unassigned label is skipped rather than causing an error.
            if (text != null)
            {
                text.text = value;
            }
        }
    }
}
