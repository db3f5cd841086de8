/*
 * Drives the language settings page. It fills two dropdowns from fixed code-and-name tables, maps
 * a chosen index back to its code, and stores that code in the model; for the interface language
 * it also switches UI localization. While enabled it listens for the annotation reply that carries
 * the sticky-note language code. OnEnable subscribes, sends the request for that reply, then
 * builds the dropdowns; OnDisable unsubscribes. Keyboard input-method flags and the per-language
 * buttons also go to the model, and their results are mirrored into the view.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using SmartLocalization;
using VRMeeting.Events;
using VRMeeting.Events.Annotation;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.SyncUiObj;
using VRMeeting.Telemetry;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The two tables are the only link between dropdown indices and codes, so adding or reordering
    /// a row changes both the list shown and the code stored.
    /// </summary>
    public class PDSLanguageSettingsMenuController : MenuController
    {
        private PDSLanguageSettingsMenuView languageSettingsMenuView;
        private PDSLanguageSettingsMenuModel languageSettingsMenuModel;

        /// <summary>
        /// Optional; OnEnable and OnDisable skip a dropdown that is not assigned.
        /// </summary>
        public PDSUGUIDropDownHelper languageDropDown;
        public PDSUGUIDropDownHelper stickyNoteLanguageDropDown;

        // The index of string in the options matches to the dropDown option list.
        private string[,] languageOptions = new string[,]
        {
            { "en-US", "English" },
            { "zh-TW", "繁體中文"},
            { "zh-CN", "简体中文"},
            { "de-DE", "Deutsch" },
            { "fr-FR", "français" },
            { "ja-JP", "日本語" },
            { "ko-KR", "한국어" },
            { "ru-RU", "Русский" },
            { "it-IT", "Italiano" },
            { "pl-PL", "Polski" },
            { "es-ES", "Español" },
            { "es", "Español (América Latina)" },
        };

        // The index of string in the options matches to the dropDown option list.
        private string[,] stickyNoteLanguageOptions = new string[,]
        {
            { "en_US", "English" },
            { "zh_TW", "繁體中文"},
            { "zh_CN", "简体中文"},
            { "de_DE", "Deutsch" },
            { "fr_FR", "français" },
            { "ja_JP", "日本語" },
            { "ko_KR", "한국어" },
            { "ru_RU", "Русский" },
        };

        protected override void Awake()
        {
            base.Awake();
        }

        protected void OnDestroy()
        {
        }

        public override void Open(System.Action openCompleteCallback = null)
        {
            base.Open(openCompleteCallback);
        }

        public override void Close(System.Action closeCompleteCallback = null)
        {
            base.Close(closeCompleteCallback);
        }

        protected override void SetMenuView(MenuView view)
        {
            languageSettingsMenuView = view as PDSLanguageSettingsMenuView;
        }

        protected override void CreateMenuModel()
        {
            languageSettingsMenuModel = new PDSLanguageSettingsMenuModel();
        }

        protected virtual void OnEnable()
        {
            // Registered before the request below goes out, so the handler is in place for the
            // reply.
            EventBus.StartListeningEvent<AnnotationReturnsLangCodeEvent>(this.OnAnnotationReturnsLangCodeEvent);

            EventBus.TriggerEvent<MenuFocusEvent>(new MenuFocusEvent(gameObject.name));

            // The reply lands in OnAnnotationReturnsLangCodeEvent, which overwrites the model's
            // sticky-note code.
            EventBus.TriggerEvent<PDSAnnotationOptionMenuRetrieveLangCodeEvent>(new PDSAnnotationOptionMenuRetrieveLangCodeEvent());

            // Do refresh first so we can make sure all the languages are translated.
            languageSettingsMenuView.ChangeLanguage();

            // Rebuilds the options on every enable from the table's second column, so option i is
            // row i. The row for the stored code is then selected through SetValueWithoutNotify.
            if (languageDropDown != null)
            {
                languageDropDown.ClearOptions();
                List<string> optionsList = new List<string>();
                for (int i = 0; i < languageOptions.GetLength(0); i++)
                {
                    optionsList.Add(languageOptions[i, 1]);
                }
                languageDropDown.AddOptions(optionsList);
                languageDropDown.SetValueWithoutNotify(GetDropDownOptionIndexByLanguageCode(languageSettingsMenuModel.LanguageCode));
            }

            // Same steps for the sticky-note table. Its codes use underscores, en_US rather than
            // en-US, so each table needs its own lookup.
            if (stickyNoteLanguageDropDown != null)
            {
                stickyNoteLanguageDropDown.ClearOptions();
                List<string> optionsList = new List<string>();
                for (int i = 0; i < stickyNoteLanguageOptions.GetLength(0); i++)
                {
                    optionsList.Add(stickyNoteLanguageOptions[i, 1]);
                }
                stickyNoteLanguageDropDown.AddOptions(optionsList);
                stickyNoteLanguageDropDown.SetValueWithoutNotify(GetDropDownOptionIndexByStickyLanguageCode(languageSettingsMenuModel.StickyNoteLanguageCode));
            }

            // Check language flags
            languageSettingsMenuView.SetKeyboardLanguageZhuyinChecked(languageSettingsMenuModel.KeyboardZhuyinEnabled);
            languageSettingsMenuView.SetKeyboardLanguagePinyinChecked(languageSettingsMenuModel.KeyboardPinyinEnabled);

            EventBus.TriggerEvent<TelemetryFunnelPageEvent>(new TelemetryFunnelPageEvent(
                VRMeetingTelemetryDefinition.Funnel.VR_Page_Menu_Settings_Language));
        }


        /// <summary>
        /// Removes the handler added in OnEnable, sends the leave event, and closes both dropdown
        /// lists.
        /// </summary>
        protected virtual void OnDisable()
        {
            EventBus.StopListeningEvent<AnnotationReturnsLangCodeEvent>(this.OnAnnotationReturnsLangCodeEvent);
            EventBus.TriggerEvent<MenuLeaveFocusEvent>(new MenuLeaveFocusEvent(gameObject.name));

            if (languageDropDown != null)
            {
                languageDropDown.HideDropDown();
            }
            if (stickyNoteLanguageDropDown != null)
            {
                stickyNoteLanguageDropDown.HideDropDown();
            }
        }

        /// <summary>
        /// Shared by the interface dropdown and the per-language buttons. It switches localization
        /// first, so the view refresh at the end already draws its texts in the new language.
        /// </summary>
        private void OnLanguageSelected(string languageCodeStr)
        {
            // Change Smart localization language
            LanguageManager.Instance.ChangeLanguage(languageCodeStr);

            // Change language code in the in-game setting
            languageSettingsMenuModel.LanguageCode = languageCodeStr;

            // Refresh this menu
            languageSettingsMenuView.ChangeLanguage();
        }

        /// <summary>
        /// Index must be a row of languageOptions, 0 to 11; for example, 2 selects zh-CN.
        /// </summary>
        public void OnLanguageDropDownValueChanged(int index)
        {
            OnLanguageSelected(languageOptions[index, 0]);
        }

        /// <summary>
        /// Only stores the code; UI localization and this menu's texts are left unchanged.
        /// </summary>
        private void OnStickyNoteLanguageSelected(string languageCodeStr)
        {
            // Change language code in the in-game setting
            languageSettingsMenuModel.StickyNoteLanguageCode = languageCodeStr;
        }

        public void OnStickyNoteLanguageDropDownValueChanged(int index)
        {
            // Index must be a row of stickyNoteLanguageOptions, 0 to 7; for example, 5 stores
            // ja_JP.
            OnStickyNoteLanguageSelected(stickyNoteLanguageOptions[index, 0]);
        }

        /// <summary>
        /// Flips the stored flag, then shows the new value; the Pinyin handler below works the same
        /// way on its own flag.
        /// </summary>
        public void OnKeyboardZhuyinPressed()
        {
            languageSettingsMenuModel.KeyboardZhuyinEnabled = !languageSettingsMenuModel.KeyboardZhuyinEnabled;
            languageSettingsMenuView.SetKeyboardLanguageZhuyinChecked(languageSettingsMenuModel.KeyboardZhuyinEnabled);
        }

        public void OnKeyboardPinyinPressed()
        {
            languageSettingsMenuModel.KeyboardPinyinEnabled = !languageSettingsMenuModel.KeyboardPinyinEnabled;
            languageSettingsMenuView.SetKeyboardLanguagePinyinChecked(languageSettingsMenuModel.KeyboardPinyinEnabled);
        }

        /// <summary>
        /// Each button handler applies its code through OnLanguageSelected and then marks that code
        /// as selected in the view, so the model, localization and view all move together.
        /// </summary>
        public void OnEnglishSelected()
        {
            OnLanguageSelected("en-US");
            languageSettingsMenuView.SetLanguageSelected("en-US");
        }

        public void OnZhTwSelected()
        {
            OnLanguageSelected("zh-TW");
            languageSettingsMenuView.SetLanguageSelected("zh-TW");
        }

        public void OnZhCNSelected()
        {
            OnLanguageSelected("zh-CN");
            languageSettingsMenuView.SetLanguageSelected("zh-CN");
        }

        public void OnFrFrSelected()
        {
            OnLanguageSelected("fr-FR");
            languageSettingsMenuView.SetLanguageSelected("fr-FR");
        }

        public void OnDeDeSelected()
        {
            OnLanguageSelected("de-DE");
            languageSettingsMenuView.SetLanguageSelected("de-DE");
        }

        public void OnJaJpSelected()
        {
            OnLanguageSelected("ja-JP");
            languageSettingsMenuView.SetLanguageSelected("ja-JP");
        }

        public void OnKoKRSelected()
        {
            OnLanguageSelected("ko-KR");
            languageSettingsMenuView.SetLanguageSelected("ko-KR");
        }

        public void OnRuRuSelected()
        {
            OnLanguageSelected("ru-RU");
            languageSettingsMenuView.SetLanguageSelected("ru-RU");
        }

        public void OnCsCzSelected()
        {
            OnLanguageSelected("cs-CZ");
            languageSettingsMenuView.SetLanguageSelected("cs-CZ");
        }

        public void OnDaDkSelected()
        {
            OnLanguageSelected("da-DK");
            languageSettingsMenuView.SetLanguageSelected("da-DK");
        }

        public void OnNlNlSelected()
        {
            OnLanguageSelected("nl-NL");
            languageSettingsMenuView.SetLanguageSelected("nl-NL");
        }

        public void OnFiFiSelected()
        {
            OnLanguageSelected("fi-FI");
            languageSettingsMenuView.SetLanguageSelected("fi-FI");
        }

        public void OnItItSelected()
        {
            OnLanguageSelected("it-IT");
            languageSettingsMenuView.SetLanguageSelected("it-IT");
        }

        public void OnNoSelected()
        {
            OnLanguageSelected("no");
            languageSettingsMenuView.SetLanguageSelected("no");
        }

        public void OnPlPlSelected()
        {
            OnLanguageSelected("pl-PL");
            languageSettingsMenuView.SetLanguageSelected("pl-PL");
        }

        public void OnEsEsSelected()
        {
            OnLanguageSelected("es-ES");
            languageSettingsMenuView.SetLanguageSelected("es-ES");
        }

        public void OnSvSeSelected()
        {
            OnLanguageSelected("sv-SE");
            languageSettingsMenuView.SetLanguageSelected("sv-SE");
        }

        public void OnEsSelected()
        {
            OnLanguageSelected("es");
            languageSettingsMenuView.SetLanguageSelected("es");
        }

        /// <summary>
        /// Linear search of the first column using exact, case-sensitive string equality. The first
        /// match wins, and it returns -1 when no row matches, including for null.
        /// </summary>
        private int GetDropDownOptionIndexByLanguageCode(string langCode)
        {
            for (int i = 0; i < languageOptions.GetLength(0); i++)
            {
                if (languageOptions[i, 0] == langCode)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same search over the sticky-note table, comparing underscore-style codes such as ko_KR.
        /// </summary>
        private int GetDropDownOptionIndexByStickyLanguageCode(string langCode)
        {
            for (int i = 0; i < stickyNoteLanguageOptions.GetLength(0); i++)
            {
                if (stickyNoteLanguageOptions[i, 0] == langCode)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Can run before CreateMenuModel has run, so it creates the model itself first. The
        /// event's langCode is turned into a string with ToString before it is stored.
        /// </summary>
        private void OnAnnotationReturnsLangCodeEvent(AnnotationReturnsLangCodeEvent inEvent)
        {
            if (languageSettingsMenuModel == null)
            {
                CreateMenuModel();
            }

            languageSettingsMenuModel.StickyNoteLanguageCode = inEvent.langCode.ToString();
        }
    }
}
