/*
 * Drives the language settings menu. It refreshes the section labels from the current
 * localization, marks which language button is selected, and shows the checked or unchecked look
 * of the Zhuyin and Pinyin keyboard checkboxes. ChangeLanguage uses a lookup per label and keeps
 * the existing text when the result is empty. The selection and checkbox methods only switch
 * visual state on inspector-assigned objects and store nothing themselves.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using SmartLocalization;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.Menu
{
    public class NORVATECLanguageSettingsMenuView : MenuView
    {
        private const string appLanguageLocalizationKey = "STRING_SettingsMenu_Language_AppLanguage";
        private const string uiLanguageLocalizationKey = "STRING_SettingsMenu_Language_UILanguage";
        private const string speechToTextLanguageLocalizationKey =
            "STRING_SettingsMenu_Language_SpeechToTextLanguage";
        private const string speechToTextDetailLanguageLocalizationKey =
            "STRING_SettingsMenu_Language_SpeechToTextLanguage_Detail";
        private const string keyboardLanguageLocalizationKey =
            "STRING_SettingsMenu_Language_KeyboardLanguage";

        [SerializeField]
        private TextMeshProUGUI appLanguageText;
        [SerializeField]
        private TextMeshProUGUI uiLanguageText;
        [SerializeField]
        private TextMeshProUGUI speechToTextLanguageText;
        [SerializeField]
        private TextMeshProUGUI speechToTextDetailLanguageText;
        [SerializeField]
        private TextMeshProUGUI keyboardLanguageText;
        [SerializeField]
        private GameObject ZhuyinCheckboxUnchecked;
        [SerializeField]
        private GameObject ZhuyinCheckboxChecked;
        [SerializeField]
        private GameObject PinyinCheckboxUnchecked;
        [SerializeField]
        private GameObject PinyinCheckboxChecked;


        /// <summary>
        /// Pairs of language code and button, filled in the inspector. Because the list starts
        /// empty rather than null, SetLanguageSelected does nothing before any entry exists.
        /// </summary>
        public List<LanguageButton> languageButtons = new List<LanguageButton>();

        /// <summary>
        /// Each label gets its localized text only when the lookup is non-empty; otherwise it keeps
        /// its current text. The `this.` prefix separates the label field from the local string of
        /// the same name.
        /// </summary>
        public void ChangeLanguage()
        {
            string appLanguageText = LanguageManager.Instance.GetTextValue(
                appLanguageLocalizationKey);
            if (this.appLanguageText != null)
            {
                this.appLanguageText.text = String.IsNullOrEmpty(appLanguageText) ?
                    this.appLanguageText.text : appLanguageText;
            }
            string uiLanguageText = LanguageManager.Instance.GetTextValue(
                uiLanguageLocalizationKey);
            if (this.uiLanguageText != null)
            {
                this.uiLanguageText.text = String.IsNullOrEmpty(uiLanguageText) ?
                    this.uiLanguageText.text : uiLanguageText;
            }
            string speechToTextLanguageText = LanguageManager.Instance.GetTextValue(
                speechToTextLanguageLocalizationKey);
            if (this.speechToTextLanguageText != null)
            {
                this.speechToTextLanguageText.text = String.IsNullOrEmpty(speechToTextLanguageText) ?
                    this.speechToTextLanguageText.text : speechToTextLanguageText;
            }
            string speechToTextDetailLanguageText = LanguageManager.Instance.GetTextValue(
                speechToTextDetailLanguageLocalizationKey);
            if (this.speechToTextDetailLanguageText != null)
            {
                this.speechToTextDetailLanguageText.text =
                    String.IsNullOrEmpty(speechToTextDetailLanguageText) ?
                    this.speechToTextDetailLanguageText.text : speechToTextDetailLanguageText;
            }
            string keyboardLanguageText = LanguageManager.Instance.GetTextValue(
                keyboardLanguageLocalizationKey);
            if (this.keyboardLanguageText != null)
            {
                this.keyboardLanguageText.text = String.IsNullOrEmpty(keyboardLanguageText) ?
                    this.keyboardLanguageText.text : keyboardLanguageText;
            }
        }

        /// <summary>
        /// Presses every button whose code equals langCode and releases all the others. The match
        /// is an exact, case-sensitive string comparison. For example, with entries "en" and "de",
        /// passing "de" presses the second and releases the first, while "DE" or an unknown code
        /// releases both. Two entries with the same code would both be pressed.
        /// </summary>
        public void SetLanguageSelected(string langCode)
        {
            foreach (LanguageButton languageButton in languageButtons)
            {
                if (languageButton.languageCode == langCode)
                {
                    languageButton.languageButton.ForceBtnStateToPressed(true);
                }
                else
                {
                    languageButton.languageButton.ForceBtnStateToPressed(false);
                }
            }
        }

        /// <summary>
        /// Shows the checked look when isChecked is true and the unchecked one otherwise, with each
        /// object null-checked on its own. It never touches the Pinyin pair, so callers set the two
        /// checkboxes separately.
        /// </summary>
        public void SetKeyboardLanguageZhuyinChecked(bool isChecked)
        {
            if (ZhuyinCheckboxUnchecked != null)
            {
                ZhuyinCheckboxUnchecked.SetActive(!isChecked);
            }
            if (ZhuyinCheckboxChecked != null)
            {
                ZhuyinCheckboxChecked.SetActive(isChecked);
            }
        }

        /// <summary>
        /// Makes the same switch for the Pinyin pair, independent of the Zhuyin one.
        /// </summary>
        public void SetKeyboardLanguagePinyinChecked(bool isChecked)
        {
            if (PinyinCheckboxUnchecked != null)
            {
                PinyinCheckboxUnchecked.SetActive(!isChecked);
            }
            if (PinyinCheckboxChecked != null)
            {
                PinyinCheckboxChecked.SetActive(isChecked);
            }
        }

        /// <summary>
        /// [Serializable] lets Unity show and save these entries in the inspector as elements of
        /// languageButtons.
        /// </summary>
        [Serializable]
        public struct LanguageButton
        {
            public string languageCode;
            public InteractTextButton languageButton;
        }
    }
}
