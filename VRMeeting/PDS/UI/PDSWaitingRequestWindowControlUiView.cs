/*
 * Fills the waiting-for-acceptance window's description and cancel button with localized text each
 * time it is enabled, and again when a language-settings event arrives while it is enabled.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    public class PDSWaitingRequestWindowControlUiView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshPro descText;
        [SerializeField]
        private TextMeshPro cancelBtnText;

        private void OnEnable()
        {
            CommonComponent.EventBus.StartListeningEvent<Events.PDS.PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);

            SetupL10nHintTexts();
        }

        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<Events.PDS.PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        /// <summary>
        /// Ignores null events and any setting other than Language.
        /// </summary>
        private void OnPDSSettingsChangedEvent(Events.PDS.PDSSettingsChangedEvent inEvent)
        {
            if (null != inEvent && inEvent.settingItemId == SettingsItemId.Language)
            {
                SetupL10nHintTexts();
            }
        }

        /// <summary>
        /// Each label is null-checked so an unassigned one is skipped. The cancel text reuses a
        /// general message-menu key.
        /// </summary>
        private void SetupL10nHintTexts()
        {
            if (null != descText)
            {
                descText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_WaitingForAcceptWindow_Msg");
            }
            if (null != cancelBtnText)
            {
                cancelBtnText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_Cancel");
            }
        }
    }
}
