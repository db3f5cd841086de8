/*
 * Renders the private talk dialog in a full form and a minimized form: peer name and avatar, a
 * localized status line, a waiting timer and confirm/cancel buttons. SetUserInfo resets the dialog
 * and starts an avatar load whose callbacks fill both avatar images. SetStatus then maps each
 * PrivateTalkStatus onto buttons, status text and the minimized talking/hold icons. The status key
 * and confirm-button key last used are stored so that a language change from
 * PDSSettingsChangedEvent can translate the current texts again. Each status turns on or off only
 * the buttons it names, so what is visible depends on the order of calls after SetUserInfo.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.PDS;
using VRMeeting.Menu;
using VRMeeting.Users;
using VRMeeting.PrivateTalk;
using System.Runtime.CompilerServices;

[assembly:InternalsVisibleTo("VRMeeting.Test")]
namespace VRMeeting.NoneVR.UICanvas 
{
    public class ViewerPrivateTalkMenuView : MenuView
    {
        /// <summary>
        /// Localization key of the status that SetStatus last showed. It is used again when the
        /// language changes.
        /// </summary>
        private string statusTextKey;
        /// <summary>
        /// Key of the confirm button's current label (confirm, hold or resume), kept so the label
        /// can be translated again.
        /// </summary>
        private string confirmTextKey;
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private TextMeshProUGUI statusText;
        [SerializeField]
        private TextMeshProUGUI timeText;
        [SerializeField]
        private GameObject cancelButton;
        [SerializeField]
        private TextMeshProUGUI cancelButtonText;
        [SerializeField]
        private GameObject confirmButton;
        [SerializeField]
        private TextMeshProUGUI confirmButtonText;
        [SerializeField]
        private GameObject cancelOnlyButton;
        [SerializeField]
        private TextMeshProUGUI cancelOnlyButtonText;
        [SerializeField]
        private Texture2D defaultAvatarIcon;
        [SerializeField]
        private Image avatarIconImage;
        [SerializeField]
        private GameObject talkAnimObject;
        [SerializeField]
        private TextMeshProUGUI minimumNameText;
        [SerializeField]
        private GameObject minimumTalkAnimObject;
        [SerializeField]
        private Image minimumAvatarIconImage;
        [SerializeField]
        private GameObject minimumTalkingIcon;
        [SerializeField]
        private GameObject minimumHoldIcon;

        private void OnEnable()
        {
            // The cancel labels never depend on status, so each enable simply refreshes them.
            SetButtonText(cancelButtonText, "STRING_BtnHint_Cancel");
            SetButtonText(cancelOnlyButtonText, "STRING_BtnHint_Cancel");
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
        }
        private void OnDisable() 
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
        }
        private void OnPDSSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            // Only language changes matter here. The stored keys describe the current state, so
            // the texts are translated again without running SetStatus.
            if (theEvent.settingItemId == SettingsItemId.Language) 
            {
                UpdateStatusText(statusTextKey);
                SetButtonText(confirmButtonText, confirmTextKey);
                SetButtonText(cancelButtonText, "STRING_BtnHint_Cancel");
                SetButtonText(cancelOnlyButtonText, "STRING_BtnHint_Cancel");
            }
        }

        public void SetTalkingAnimationActive(bool value)
        {
            // Keeps the full and minimized talk animations in step.
            SetGameObjectActive(talkAnimObject, value);
            SetGameObjectActive(minimumTalkAnimObject, value);
        }

        public void SetUserInfo(User user)
        {
            // Needs a non-null user with a profile.
            var profile = user.Profile;
            SetTextUguiText(nameText, profile.Name);
            SetTextUguiText(minimumNameText, profile.Name);
            SetTextUguiText(timeText, string.Empty);
            // Hides all three buttons and clears the timer, so the next SetStatus starts from an
            // empty button set.
            SetGameObjectActive(confirmButton, false);
            SetGameObjectActive(cancelButton, false);
            SetGameObjectActive(cancelOnlyButton, false);
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(user, OnLoadedAvatarSucceed, OnLoadedAvatarFailed);
        }

        private void OnLoadedAvatarSucceed(Texture2D texture, int genderIdx, bool isDefaultAvatar)
        {
            Debug.Log("OnLoadedAvatarSucceed");
            if(avatarIconImage != null)
            {
                // Each avatar image is checked and filled on its own, so a missing minimized image
                // does not stop the full one.
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(texture, avatarIconImage.material, genderIdx, isDefaultAvatar);
            }
            if(minimumAvatarIconImage != null)
            {
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(texture, minimumAvatarIconImage.material, genderIdx, isDefaultAvatar);
            }
        }

        private void OnLoadedAvatarFailed(string errorMsg)
        {
            Debug.LogError("OnLoadedAvatarFailed:" + errorMsg);
            // On failure, both images get the default icon with gender index 1 and are marked as
            // default avatars.
            int genderIdx = 1;
            if (avatarIconImage != null)
            {
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(defaultAvatarIcon, avatarIconImage.material, genderIdx, true);
            }
            if (minimumAvatarIconImage != null)
            {
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(defaultAvatarIcon, minimumAvatarIconImage.material, genderIdx, true);
            }
        }



        public void SetStatus(PrivateTalkStatus menuStatus)
        {
            // Every status change clears the timer; only UpdateWaitingTime fills it.
            SetTextUguiText(timeText, string.Empty);
            switch (menuStatus)
            {
                case PrivateTalkStatus.WaitingForResponse:
                    // Shows only the cancel-only button; the other buttons keep whatever state
                    // they had.
                    statusTextKey = LocalizedStringKey.WaitingForResponse;
                    SetGameObjectActive(cancelOnlyButton, true);
                    UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus.None);
                    break;
                case PrivateTalkStatus.ReceivedInvite:
                    // Shows confirm, labelled Confirm, plus cancel, and leaves cancel-only
                    // untouched.
                    statusTextKey = LocalizedStringKey.ReceivedInvite;
                    SetGameObjectActive(confirmButton, true);
                    confirmTextKey = LocalizedStringKey.ConfirmBtn;
                    SetButtonText(confirmButtonText, confirmTextKey);
                    SetGameObjectActive(cancelButton, true);
                    UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus.None);
                    break;
                case PrivateTalkStatus.RejectedPrivateTalk:
                    statusTextKey = LocalizedStringKey.RejectedPrivateTalk;
                    // Hides cancel-only, but confirm and cancel keep their earlier state.
                    SetGameObjectActive(cancelOnlyButton, false);
                    UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus.None);
                    break;
                case PrivateTalkStatus.StartPrivateTalk:
                    statusTextKey = LocalizedStringKey.StartPrivateTalk;
                    // Relabels confirm as Hold, shows cancel, hides cancel-only and switches the
                    // minimized view to the talking icon.
                    SetGameObjectActive(confirmButton, true);
                    confirmTextKey =  LocalizedStringKey.HoldBtn;
                    SetButtonText(confirmButtonText, confirmTextKey);
                    SetGameObjectActive(cancelButton, true);
                    SetGameObjectActive(cancelOnlyButton, false);
                    UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus.Talking);
                    break;
                case PrivateTalkStatus.HoldPrivateTalk:
                    // Only the confirm label changes, to Resume. Button visibility carries over
                    // from the earlier status, normally StartPrivateTalk.
                    statusTextKey = LocalizedStringKey.HoldPrivateTalk;
                    confirmTextKey = LocalizedStringKey.ResumeBtn;
                    SetButtonText(confirmButtonText, confirmTextKey);
                    UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus.Hold);
                    break;
                case PrivateTalkStatus.ChannelDisconnected:
                    // Hides every button and clears the minimized icons.
                    statusTextKey = LocalizedStringKey.ChannelDisconnected;
                    SetGameObjectActive(cancelButton, false);
                    SetGameObjectActive(confirmButton, false);
                    SetGameObjectActive(cancelOnlyButton, false);
                    UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus.None);
                    break;
                default:
                    // Returns before UpdateStatusText, so both statusTextKey and the status line
                    // keep the previous status, while the minimized icons are cleared.
                    UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus.None);
                    return;
            }
            UpdateStatusText(statusTextKey);
        }

        public void UpdateWaitingTime(int time)
        {
            // Minutes are always "00" and the value is padded to two digits: 7 gives "00:07", and
            // 120 prints in full as "00:120".
            SetTextUguiText(timeText, string.Format("{0}:{1}","00", time.ToString("00")));
        }

        private void UpdateStatusText(string textKey) 
        {
            string result = LanguageManager.Instance.GetTextValue(textKey);
            // When the lookup returns null, the raw key is shown instead.
            SetTextUguiText(statusText, result == null ? textKey : result);
        }

        private void UpdateMinimumTalkingIconStatus(MinimumPrivateTalkStatus miniStatus)
        {
            // At most one minimized icon is active; None hides both.
            SetGameObjectActive(minimumTalkingIcon, miniStatus == MinimumPrivateTalkStatus.Talking);
            SetGameObjectActive(minimumHoldIcon, miniStatus == MinimumPrivateTalkStatus.Hold);
        }

        private void SetGameObjectActive(GameObject obj, bool value)
        {
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }

        private void SetTextUguiText(TextMeshProUGUI textUi, string value)
        {
            if (textUi != null)
            {
                textUi.SetText(value);
            }
        }

        private void SetButtonText(TextMeshProUGUI buttonText, string textKey) 
        {
            string result = LanguageManager.Instance.GetTextValue(textKey);
            // Unlike SetTextUguiText, this needs buttonText assigned, and it falls back to the raw
            // key when the lookup returns null.
            buttonText.SetText(result == null ? textKey : result);
        }

        /// <summary>
        /// States of the minimized view's icon pair, set by UpdateMinimumTalkingIconStatus.
        /// </summary>
        private enum MinimumPrivateTalkStatus
        {
            None,
            Talking,
            Hold
        }

        /// <summary>
        /// Localization keys for the status line and the confirm label. These values are what
        /// statusTextKey and confirmTextKey hold.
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
    }
}
