/*
 * Fills the hint balloon's text from the localization table, using the key set on the component;
 * the caller must call UpdateView again after a language change.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The quick start guide's call-out hint: a balloon with the guide's text in the user's language.
    /// </summary>
    public class QuickStartGuideCallOutHintView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI hintText;
        [SerializeField]
        private string hintTextKey;

        /// <summary>Shows the hint's text in the current language.</summary>
        public void UpdateView()
        {
            // Without a label or a key, the existing text is kept.
            if (hintText != null && !string.IsNullOrEmpty(hintTextKey))
            {
                hintText.text = LanguageManager.Instance.GetTextValue(hintTextKey);
            }
        }
    }
}
