/*
 * Settings button in the sync menu: it keeps its hint text in the current language and, when
 * pressed, closes the sync menu and opens the settings menu. Listeners are added in Awake and
 * removed in OnDestroy, so they stay attached while the button is disabled.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.CentralFunction
{
    public class PDSSettingsFunction : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI hintText;
        private void Awake()
        {
            EventBus.StartListeningEvent<PDSCloseSettingsPanelEvent>(OnCloseSettingsPanel);
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }
        private void OnEnable()
        {
            // Refreshes the hint on every enable, in addition to language-change events.
            ChangeLanguage();
        }
        private void OnDestroy()
        {
            EventBus.StopListeningEvent<PDSCloseSettingsPanelEvent>(OnCloseSettingsPanel);
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        private void OnLanguageSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                ChangeLanguage();
            }
        }

        private void ChangeLanguage()
        {
            hintText.text = LanguageManager.Instance.GetTextValue("STRING_BtnHint_SyncMenu_Settings");
        }

        private void OnCloseSettingsPanel(PDSCloseSettingsPanelEvent theEvent)
        {
        }

        public void CreateSettingsMenu()
        {
            // Closes the sync menu before opening settings, then reopens the page last shown and
            // marks the launch as manual.
            EventBus.TriggerEvent(new PDSCloseSyncMenuEvent());
            PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.PreviousOpened, LaunchSettingsMenuMethod.Manually);
        }
    }
}
