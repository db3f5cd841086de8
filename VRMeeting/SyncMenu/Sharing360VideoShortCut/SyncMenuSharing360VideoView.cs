/*
 * Fills the 360-video share prompt's title with a localized hint formatted with the sharer's name,
 * and sets the join button label. Texts are set on Start and on each enable; language events are
 * heard only while enabled, so the enable refresh covers changes made while hidden.
 */
using System;
using System.Diagnostics;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.PDS;

namespace VRMeeting.SyncMenu.Sharing360VideoShortCut
{
    public class SyncMenuSharing360VideoView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI joinBtnText;

        void Start()
        {
            SetupL10nHintTexts();
        }

        private void OnEnable()
        {
            SetupL10nHintTexts();
            CommonComponent.EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }


        private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
        {
            // Null events and non-language settings leave the texts unchanged.
            if(null != inEvent)
            {
                if(inEvent.settingItemId == SettingsItemId.Language)
                {
                    SetupL10nHintTexts();
                }
            }
        }

        /// <summary>
        /// Each part is skipped when its text field is unassigned.
        /// </summary>
        protected virtual void SetupL10nHintTexts()
        {
            if (null != this.title)
            {
                String presentor = "";
                if (null != HTCMoviePlayer.Video360SphereManager.Instance)
                {
                    // Without a manager, the name stays empty and the hint is formatted with an
                    // empty string.
                    presentor = HTCMoviePlayer.Video360SphereManager.Instance.OwnerName;
                }
                String unformattedString = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Hint_360VideoSharing");
                String formattedString = "";
                // A template containing {0} gets the name; one with an index past {0} or broken
                // braces throws, and the raw template is shown.
                try
                {
                    formattedString = String.Format(unformattedString, presentor);
                }
                catch (Exception)
                {
                    UnityEngine.Debug.Log("SyncMenuSharing360VideoView::SetupL10nHintTexts format error");
                    formattedString = unformattedString;
                }
                this.title.text = formattedString;
            }

            if (null != this.joinBtnText)
            {
                string joinStr = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_RoomLoginMenu_Btn_Join");
                this.joinBtnText.text = joinStr;
            }
        }

        /// <summary>
        /// The title must be assigned; ForceMeshUpdate rebuilds the text mesh at once. The next
        /// language change or enable replaces this text with the localized hint.
        /// </summary>
        public void SetTitleText(string nowTitle)
        {
            this.title.text = nowTitle;
            this.title.ForceMeshUpdate();
        }
    }
}
