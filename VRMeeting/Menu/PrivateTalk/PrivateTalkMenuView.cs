/*
 * Renders the private-talk menu: the peer's name and avatar snapshot, a localized status line, a
 * time label and three buttons whose visibility, enabled state and label depend on the status. The
 * keys of the current status text and confirm label are kept, so a language change can re-resolve
 * them without knowing the status. SetUserInfo resets the panel and must come before SetStatus,
 * which then reveals the buttons each status needs.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.PDS;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PrivateTalk;
using VRMeeting.Users;

namespace VRMeeting.Menu.PrivateTalk
{
    public class PrivateTalkMenuView : MenuView
    {
        [SerializeField] private InteractButton cancelButton;
        [SerializeField] private InteractButton confirmButton;
        [SerializeField] private InteractButton cancelOnlyButton;
        [SerializeField] private TextMeshPro nameText;
        [SerializeField] private TextMeshPro statusText;
        [SerializeField] private TextMeshPro timeText;

        [SerializeField] private Texture2D defaultAvatarIcon;
        [SerializeField]
        private SpriteRenderer avatarIconRenderer;

        /// <summary>
        /// These keys are looked up in LanguageManager, and when a lookup returns null the key
        /// itself is shown.
        /// </summary>
        private class LocalizedStringKey
        {
            public const string WaitingForResponse = "STRING_PrivateTalk_WaitingForResponse";
            public const string ReceivedInvite = "STRING_PrivateTalk_ReceivedInvite";
            public const string RejectedPrivateTalk = "STRING_PrivateTalk_RejectedPrivateTalk";
            public const string StartPrivateTalk = "STRING_PrivateTalk_StartPrivateTalk";
            public const string HoldPrivateTalk = "STRING_PrivateTalk_HoldPrivateTalk";
            public const string ChannelDisconnected = "STRING_PrivateTalk_ChannelDisconnected";
            
            public const string ConfirmBtn = "STRING_BtnHint_Confirm";
            public const string HoldBtn = "STRING_BtnHint_Hold";
            public const string ResumeBtn = "STRING_BtnHint_Resume";
        }

        /// <summary>
        /// These hold the last keys applied by SetStatus and stay null until a status that sets
        /// them has been applied.
        /// </summary>
        private string statusTextKey;
        private string confirmTextKey;
        
        private void OnEnable()
        {
            // Because the view subscribes only while enabled, a language change made while it is
            // hidden is picked up only by later SetStatus calls.
            CommonComponent.EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
        }

        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
        }
        
        private void OnPDSSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                UpdateStatusText(statusTextKey);
                SetButtonText(confirmButton, confirmTextKey);
            }
        }

        public void SetUserInfo(User user)
        {
            var userProfile = user.Profile;
            
            nameText.text = userProfile.Name;
            timeText.text = string.Empty;
            // default hide button
            SetButtonShowHide(confirmButton, false);
            SetButtonShowHide(cancelButton, false);
            SetButtonShowHide(cancelOnlyButton, false);
            
            // The avatar icon is set only by one of the two callbacks below, never directly here.
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(user, OnLoadedAvatarSucceed, OnLoadedAvatarFailed);
        }

        private void OnLoadedAvatarSucceed(Texture2D texture, int genderIdx, bool isDefaultAvatar)
        {
            Debug.Log("OnLoadedAvatarSucceed");
            VRMeetingAvatarSnapshotManager.SetupAvatarTexture(texture, avatarIconRenderer.material, genderIdx, isDefaultAvatar);
        }
        
        private void OnLoadedAvatarFailed(string errorMsg)
        {
            Debug.LogError("OnLoadedAvatarFailed:" + errorMsg);
            // On failure, the serialized default icon is applied as a default avatar with gender
            // index 1.
            const int defaultGenderIdx = 1;
            VRMeetingAvatarSnapshotManager.SetupAvatarTexture(defaultAvatarIcon, avatarIconRenderer.material, defaultGenderIdx, true);
        }

        public void SetStatus(PrivateTalkStatus menuStatus)
        {
            timeText.text = string.Empty;
            
            switch (menuStatus)
            {
                // The time label has already been cleared, but unhandled statuses return before
                // touching the status text or buttons, so statusText keeps its previous value.
                default:
                    return;
                case PrivateTalkStatus.WaitingForResponse:
                    statusTextKey = LocalizedStringKey.WaitingForResponse;
                    SetButtonEnable(cancelOnlyButton, true);
                    break;
                case PrivateTalkStatus.ReceivedInvite:
                    statusTextKey = LocalizedStringKey.ReceivedInvite;
                    SetButtonEnable(confirmButton, true);
                    confirmTextKey = LocalizedStringKey.ConfirmBtn;
                    SetButtonText(confirmButton, confirmTextKey);
                    SetButtonEnable(cancelButton, true);
                    break;
                case PrivateTalkStatus.RejectedPrivateTalk:
                    statusTextKey = LocalizedStringKey.RejectedPrivateTalk;
                    SetButtonEnable(cancelOnlyButton, false);
                    break;
                case PrivateTalkStatus.StartPrivateTalk:
                    statusTextKey = LocalizedStringKey.StartPrivateTalk;
                    SetButtonEnable(confirmButton, true);
                    confirmTextKey = LocalizedStringKey.HoldBtn;
                    SetButtonText(confirmButton, confirmTextKey);
                    SetButtonEnable(cancelButton, true);
                    SetButtonShowHide(cancelOnlyButton, false);
                    break;
                // Hold only relabels the confirm button as Resume, so visibility and enabled state
                // stay as the StartPrivateTalk case left them.
                case PrivateTalkStatus.HoldPrivateTalk:
                    statusTextKey = LocalizedStringKey.HoldPrivateTalk;
                    confirmTextKey = LocalizedStringKey.ResumeBtn;
                    SetButtonText(confirmButton, confirmTextKey);
                    break;
                
                case PrivateTalkStatus.ChannelDisconnected:
                    statusTextKey = LocalizedStringKey.ChannelDisconnected;
                    SetButtonEnable(cancelButton, false);
                    SetButtonEnable(confirmButton, false);
                    SetButtonEnable(cancelOnlyButton, false);
                    break;
            }
            
            UpdateStatusText(statusTextKey);
        }

        public void UpdateWaitingTime(int time)
        {
            // Minutes are always printed as 00 and seconds are padded to two digits, so 7 becomes
            // 00:07.
            timeText.text = $"00:{time:00}";
        }

        private void UpdateStatusText(string textKey)
        {
            var localizedText = LanguageManager.Instance.GetTextValue(textKey);
            // Falling back to the raw key means a missing translation shows the key rather than
            // empty text.
            statusText.text = localizedText == null ? textKey : localizedText;
        }

        private void SetButtonShowHide(InteractButton button, bool isShow)
        {
            // This returns without calling SetActive when the object is already in the requested
            // state.
            if (button.gameObject.activeSelf == isShow) return;
            button.gameObject.SetActive(isShow);
        }
        
        private void SetButtonEnable(InteractButton button, bool isEnable)
        {
            // Enabling a hidden button first shows it, while disabling leaves a shown button
            // visible but disabled and a hidden one hidden.
            if (isEnable && !button.gameObject.activeSelf)
            {
                SetButtonShowHide(button, true);
            }
            
            button.SetBtnEnable(isEnable);
        }
        
        private void SetButtonText(InteractButton button, string textKey)
        {
            var localizedText = LanguageManager.Instance.GetTextValue(textKey);
            button.SetText(localizedText == null ? textKey : localizedText);
        }
    }
}
