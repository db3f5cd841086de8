/*
 * Fills in the global settings title and tab labels from the LanguageManager, shows a localized
 * version label and an optional warning button, and gives callers the Transform where a
 * version-check dialog should be placed. As in the other settings views, every serialized
 * reference is null-checked, so unassigned ones are simply skipped.
 */
using UnityEngine;
using TMPro;

namespace VRMeeting.Menu
{
    public class PDSGlobalSettingsMenuView : MenuView
    {
        const string titleGlobalSettingsLocalizationKey = "STRING_SettingsMenu_Title_GlobalSettings";
        const string tabPrivacySettingsLocalizationKey = "STRING_SettingsMenu_Tab_Privacy";
        const string tabGeneralSettingsLocalizationKey = "STRING_SettingsMenu_Tab_General";
        const string tabLanguageSettingsLocalizationKey = "STRING_SettingsMenu_Tab_Language";
        const string tabAudioSettingsLocalizationKey = "STRING_SettingsMenu_Tab_Audio";
        const string tabHelpSettingsLocalizationKey = "STRING_SettingsMenu_Tab_HelpFeedback";

        [SerializeField]
        TextMeshProUGUI titleGlobalSettingsText;
        [SerializeField]
        TextMeshProUGUI tabPrivacySettingsText;
        [SerializeField]
        TextMeshProUGUI tabGeneralSettingsText;
        [SerializeField]
        TextMeshProUGUI tabLanguageSettingsText;
        [SerializeField]
        TextMeshProUGUI tabAudioSettingsText;
        [SerializeField]
        TextMeshProUGUI tabHelpSettingsText;

        [SerializeField]
        TextMeshProUGUI versionText;
        [SerializeField]
        GameObject versionWarningButton;
        [SerializeField]
        Transform versionCheckDialogSpawnPosition;

        /// <summary>
        /// For each tab label, a null or empty lookup keeps the label's current text. versionText
        /// is not touched here, so its prefix stays in the language that was active at the last
        /// SetVersion call.
        /// </summary>
        public void ChangeLanguage()
        {
            var locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(titleGlobalSettingsLocalizationKey);
            if (titleGlobalSettingsText != null) titleGlobalSettingsText.text = string.IsNullOrEmpty(locaLizedText) ? titleGlobalSettingsText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(tabPrivacySettingsLocalizationKey);
            if (tabPrivacySettingsText != null) tabPrivacySettingsText.text = string.IsNullOrEmpty(locaLizedText) ? tabPrivacySettingsText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(tabGeneralSettingsLocalizationKey);
            if (tabGeneralSettingsText != null) tabGeneralSettingsText.text = string.IsNullOrEmpty(locaLizedText) ? tabGeneralSettingsText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(tabLanguageSettingsLocalizationKey);
            if (tabLanguageSettingsText != null) tabLanguageSettingsText.text = string.IsNullOrEmpty(locaLizedText) ? tabLanguageSettingsText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(tabAudioSettingsLocalizationKey);
            if (tabAudioSettingsText != null) tabAudioSettingsText.text = string.IsNullOrEmpty(locaLizedText) ? tabAudioSettingsText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(tabHelpSettingsLocalizationKey);
            if (tabHelpSettingsText != null) tabHelpSettingsText.text = string.IsNullOrEmpty(locaLizedText) ? tabHelpSettingsText.text : locaLizedText;
        }

        /// <summary>
        /// Builds the label as the localized prefix, then a space, then versionNumber. For example,
        /// a prefix of "Version" and versionNumber "X" give "Version X". There is no empty-lookup
        /// fallback here, so an empty prefix leaves a leading space.
        /// </summary>
        public void SetVersion(string versionNumber)
        {
            if (versionText != null)
                versionText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_SettingMenu_Version") + " " + versionNumber;
        }

        /// <summary>
        /// Only sets the warning button's active state. Deciding when a warning applies is left to
        /// the caller.
        /// </summary>
        public void DisplayVersionWarningButton(bool display)
        {
            if (versionWarningButton != null) versionWarningButton.SetActive(display);
        }

        /// <summary>
        /// Returns the serialized anchor, or null when it is not assigned, so callers must handle
        /// null before using its position.
        /// </summary>
        public Transform GetVersionCheckDialogSpawnPosition()
        {
            if (versionCheckDialogSpawnPosition != null) return versionCheckDialogSpawnPosition;
            return null;
        }
    }
}
