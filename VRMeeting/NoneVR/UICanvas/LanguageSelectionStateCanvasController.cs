/*
 * Runs a language picker screen in viewer mode. The per-language button handlers and the
 * index-based dropdown handlers all end in SaveLanguageChanged. That method switches the active
 * localization through LanguageManager and, unless told not to, stores the choice and raises a
 * LanguageSelectEvent. GetCurrentLangugageIndex turns a code into a list position and
 * SaveLanguageByIndex turns a position back into a code, so the two tables must keep the same
 * order as the view's list. On PC the view is told which index to highlight; on other platforms a
 * dropdown is read and written. While enabled, the controller listens for orientation changes and
 * resizes a template rect on mobile phones.
 */
using CommonComponent;
using SmartLocalization;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    public class LanguageSelectionStateCanvasController : ViewerModeCanvasController
    {
        /// <summary>
        /// Set by SetMenuView through an as-cast. OnEnable and most handlers dereference it, so
        /// SetMenuView must run first with a LanguageSelectionStateCanvasView.
        /// </summary>
        private LanguageSelectionStateCanvasView languageSelectionCanvasView;

        /// <summary>
        /// The dropdown index captured by UpdateSelectionLanguageIndex, which OnNextBtnClicked
        /// later saves. It starts at 0, which SaveLanguageByIndex maps to en-US.
        /// </summary>
        private int currentSelectLanguage;

        protected override void SetMenuView(MenuView view)
        {
            languageSelectionCanvasView = view as LanguageSelectionStateCanvasView;
            uiId = ViewerModeUiId.LanguageSelection;
        }

        protected override void CreateMenuModel() { }

        /// <summary>
        /// Pushed into the view only in OnEnable, so a value set through UpdateTitleKey shows up
        /// the next time the canvas is enabled.
        /// </summary>
        private string titleKey = "STRING_Viewer_LanguageSelectionMenu_Title";

        [SerializeField] private RectTransform templateRectTrans;
        /// <summary>
        /// Template heights for a mobile phone in each orientation. Only the height is replaced;
        /// the width from the authored sizeDelta is kept.
        /// </summary>
        [SerializeField] private int mobileTemplateRectHeightPortrait = 328;
        [SerializeField] private int mobileTemplateRectHeightLandscape = 140;

        private void OnEnable()
        {
            // The title key is assigned before the view's OnLanguageChange call, so that refresh
            // runs with the current key.
            languageSelectionCanvasView.LanguageSelectionTitleKey = titleKey;
            languageSelectionCanvasView.OnLanguageChange();
            // Applies the layout once on enable, because orientation events raised while the
            // canvas was disabled were not received.
            HandleUiOrientationChange();
            // Paired with the StopListeningEvent in OnDisable, so each enable adds exactly one
            // listener.
            EventBus.StartListeningEvent<ViewerModeUiOrientationChangeEvent>(OnViewerModeUiOrientationChangeEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<ViewerModeUiOrientationChangeEvent>(OnViewerModeUiOrientationChangeEvent);
        }

        private void OnViewerModeUiOrientationChangeEvent(ViewerModeUiOrientationChangeEvent theEvent)
        {
            Debug.Log("[LanguageSelectionStateCanvasController::OnViewerModeUiOrientationChangeEvent] orientation:" + theEvent.uiOrientation);
            HandleUiOrientationChange();
        }

        public void UpdateTitleKey(string value)
        {
            titleKey = value;
        }

        public void HandleUiOrientationChange()
        {
            // With no template assigned there is nothing to resize.
            if (templateRectTrans == null)
            {
                return;
            }

            // Only the MobilePhone platform is resized; PC and other platforms keep the authored
            // size.
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.MobilePhone)
            {
                bool isPortrait = VRMeeting2DMenuManager.UiOrientation == ViewerModeUiOrientation.Portrait;
                // sizeDelta is a Vector2 struct, so it is copied, its y is changed and it is
                // written back. For example, portrait sets y to 328 and landscape sets y to 140.
                Vector2 size = templateRectTrans.sizeDelta;
                size.y = isPortrait ? mobileTemplateRectHeightPortrait : mobileTemplateRectHeightLandscape;
                templateRectTrans.sizeDelta = size;
            }
        }

        /// <summary>
        /// Each button handler below saves its code at once, including the event, because the
        /// default saveToData is true.
        /// </summary>
        public void OnEnglishSelected()
        {
            SaveLanguageChanged("en-US");
        }

        public void OnZhTwSelected()
        {
            SaveLanguageChanged("zh-TW");
        }

        public void OnZhCNSelected()
        {
            SaveLanguageChanged("zh-CN");
        }

        public void OnFrFrSelected()
        {
            SaveLanguageChanged("fr-FR");
        }

        public void OnDeDeSelected()
        {
            SaveLanguageChanged("de-DE");
        }

        public void OnJaJpSelected()
        {
            SaveLanguageChanged("ja-JP");
        }

        public void OnKoKRSelected()
        {
            SaveLanguageChanged("ko-KR");
        }

        public void OnRuRUSelected()
        {
            SaveLanguageChanged("ru-RU");
        }

        public void OnCsCzSelected()
        {
            SaveLanguageChanged("cs-CZ");
        }

        public void OnDaDkSelected()
        {
            SaveLanguageChanged("da-DK");
        }

        public void OnNlNlSelected()
        {
            SaveLanguageChanged("nl-NL");
        }

        public void OnFiFiSelected()
        {
            SaveLanguageChanged("fi-FI");
        }

        public void OnItItSelected()
        {
            SaveLanguageChanged("it-IT");
        }

        public void OnNoSelected()
        {
            SaveLanguageChanged("no");
        }

        public void OnPlPlSelected()
        {
            SaveLanguageChanged("pl-PL");
        }

        public void OnEsEsSelected()
        {
            SaveLanguageChanged("es-ES");
        }

        public void OnEsLatinoSelected()
        {
            SaveLanguageChanged("es");
        }

        public void OnSvSeSelected()
        {
            SaveLanguageChanged("sv-SE");
        }

        private void SaveLanguageChanged(string value, bool saveToData = true)
        {
            // An unsupported code is only logged. The language change and the save below still run
            // with that code.
            if (LanguageUtils.IsLanguageSupported(value) == false)
            {
                Debug.LogError("[LanguageSelectionStateCanvasController::SaveLanguageChanged] Unsupport language:" + value);
            }

            LanguageManager.Instance.ChangeLanguage(value);
            // False only for the preview path from UpdateSelectionLanguageIndex. That path
            // switches the loaded language without storing it or raising LanguageSelectEvent.
            if (saveToData)
            {
                PDSSettingsUtils.SaveLanguage(value, true);
                EventBus.TriggerEvent(new LanguageSelectEvent(value));
            }
        }

        public void OnUserHover(int languageIndex)
        {
            languageSelectionCanvasView.OnUserHover(languageIndex);
        }

        public void OnUserExit(int languageIndex)
        {
            languageSelectionCanvasView.OnUserExit(languageIndex);
        }

        /// <summary>
        /// Maps a code to the list position used by SaveLanguageByIndex, for example "es" to 11.
        /// Codes that are not listed fall to the default and return 0, the same as en-US. That
        /// includes cs-CZ, da-DK, nl-NL, fi-FI, no, sv-SE and null.
        /// </summary>
        public int GetCurrentLangugageIndex(string langCode)
        {
            int currentValue = 0;
            switch (langCode)
            {
                case "en-US":
                    currentValue = 0;
                    break;
                case "zh-TW":
                    currentValue = 1;
                    break;
                case "zh-CN":
                    currentValue = 2;
                    break;
                case "de-DE":
                    currentValue = 3;
                    break;
                case "fr-FR":
                    currentValue = 4;
                    break;
                case "ja-JP":
                    currentValue = 5;
                    break;
                case "ko-KR":
                    currentValue = 6;
                    break;
                case "ru-RU":
                    currentValue = 7;
                    break;
                case "it-IT":
                    currentValue = 8;
                    break;
                case "pl-PL":
                    currentValue = 9;
                    break;
                case "es-ES":
                    currentValue = 10;
                    break;
                case "es":
                    currentValue = 11;
                    break;
                default:
                    currentValue = 0;
                    break;
            }

            return currentValue;
        }

        public void OnSelectLanguage(string langCode)
        {
            Debug.Log("OnSelectLanguage:" + langCode);
            // On PC the view highlights the index; elsewhere the dropdown value is set directly.
            int currentValue = GetCurrentLangugageIndex(langCode);

            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.Pc)
            {
                languageSelectionCanvasView.OnSelectLanguage(currentValue);
            }
            else
            {
                languageSelectionCanvasView.SetDropDownValue(currentValue);
            }
        }

        /// <summary>
        /// Event-driven variant. Off PC it only asks the view to refresh instead of setting the
        /// dropdown value.
        /// </summary>
        public void OnSelectLanguage(LanguageChangeEvent nowEvent)
        {
            int currentValue = GetCurrentLangugageIndex(nowEvent.langCode);
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.Pc)
            {
                languageSelectionCanvasView.OnSelectLanguage(currentValue);
            }
            else
            {
                languageSelectionCanvasView.OnLanguageChange();
            }
        }

        // For Mobile
        public void UpdateDropList()
        {
            // PC has no dropdown to read, so this path applies to the other platforms only.
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.Pc)
            {
                return;
            }

            int idx = languageSelectionCanvasView.GetSelectItem();
            string currentCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            int currentIdx = GetCurrentLangugageIndex(currentCode);
            // Saves only when the dropdown differs from the loaded culture. For example, if ja-JP
            // is loaded (index 5) and the dropdown shows 5, nothing is saved and the view just
            // refreshes. If the loaded code is unlisted it maps to 0, so picking index 0 saves
            // nothing.
            if (currentIdx != idx)
            {
                SaveLanguageByIndex(idx);
            }
            languageSelectionCanvasView.OnLanguageChange();
        }

        public void OnNextBtnClicked()
        {
            // Stores the index last captured by UpdateSelectionLanguageIndex. On PC nothing in
            // this class updates that field, so index 0 (en-US) is stored.
            SaveLanguageByIndex(currentSelectLanguage);
        }

        public void UpdateSelectionLanguageIndex()
        {
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.Pc)
            {
                return;
            }

            // Records the dropdown choice for OnNextBtnClicked, then switches the loaded language
            // as a preview. It does not save and raises no event until Next is clicked.
            currentSelectLanguage = languageSelectionCanvasView.GetSelectItem();
            SaveLanguageByIndex(currentSelectLanguage, saveToData:false);
            languageSelectionCanvasView.OnLanguageChange();
        }

        /// <summary>
        /// The inverse of GetCurrentLangugageIndex, covering indices 0 to 11. Any other index is
        /// logged and changes nothing.
        /// </summary>
        private void SaveLanguageByIndex(int inputValue, bool saveToData=true)
        {
            switch (inputValue)
            {
                case 0:
                    SaveLanguageChanged("en-US", saveToData);
                    break;
                case 1:
                    SaveLanguageChanged("zh-TW", saveToData);
                    break;
                case 2:
                    SaveLanguageChanged("zh-CN", saveToData);
                    break;
                case 3:
                    SaveLanguageChanged("de-DE", saveToData);
                    break;
                case 4:
                    SaveLanguageChanged("fr-FR", saveToData);
                    break;
                case 5:
                    SaveLanguageChanged("ja-JP", saveToData);
                    break;
                case 6:
                    SaveLanguageChanged("ko-KR", saveToData);
                    break;
                case 7:
                    SaveLanguageChanged("ru-RU", saveToData);
                    break;
                case 8:
                    SaveLanguageChanged("it-IT", saveToData);
                    break;
                case 9:
                    SaveLanguageChanged("pl-PL", saveToData);
                    break;
                case 10:
                    SaveLanguageChanged("es-ES", saveToData);
                    break;
                case 11:
                    SaveLanguageChanged("es", saveToData);
                    break;
                default:
                    Debug.LogError("[SaveLanguageByIndex] Undefined value:" + inputValue);
                    break;
            }
        }
    }
}
