/*
 * Shows an incoming request to enter: the requester's name and avatar, plus localized accept, deny
 * and request texts. Both SetUserInfo overloads set the name and start an avatar load, one from a
 * User and one from raw id, avatar index and avatar id. They share callbacks that write the
 * texture into the avatar image's material, or the default icon on failure. The three localized
 * texts are filled only by ChangeLanguage, which shows each lookup result as returned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VRMeeting.Menu;
using VRMeeting.Users;
using SmartLocalization;

namespace VRMeeting.NoneVR.UICanvas
{
    public class ViewerRequestToJoinMenuView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI denyButtonText; 
        [SerializeField]
        private TextMeshProUGUI acceptButtonText;
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private TextMeshProUGUI requestJoinText;
        [SerializeField]
        private Texture2D defaultAvatarIcon;
        [SerializeField]
        private Image avatarIconImage;

        /// <summary>
        /// Localization keys used only by ChangeLanguage.
        /// </summary>
        private const string acceptLocalizationKey = "STRING_MessageMenu_Btn_Accept";
        private const string denyLocalizationKey = "STRING_MessageMenu_Btn_Deny";
        private const string requestJoinTextLocalizationKey = "STRING_PersonalOffice_RequestMessage_Owner_RequestToEnter";

        public void ChangeLanguage() {
            SetText(acceptButtonText, LanguageManager.Instance.GetTextValue(acceptLocalizationKey));
            SetText(denyButtonText, LanguageManager.Instance.GetTextValue(denyLocalizationKey));
            SetText(requestJoinText, LanguageManager.Instance.GetTextValue(requestJoinTextLocalizationKey));
        }

        /// <summary>
        /// Sets only the name; no avatar is loaded.
        /// </summary>
        public void SetUserName(string value) {
            SetText(nameText, value);
        }

        public void SetUserInfo(User user) {
            var profile = user.Profile;
            SetText(nameText, profile.Name);
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(user, OnLoadedAvatarSucceed, OnLoadedAvatarFailed);
        }
        public void SetUserInfo(string userId, string userName, int avatarIndex, long avatarId) {
            SetText(nameText, userName);
            // Used when only identifiers are at hand; it ends in the same callbacks as the User
            // overload.
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(userId, avatarIndex, avatarId, OnLoadedAvatarSucceed, OnLoadedAvatarFailed);
        }
        private void OnLoadedAvatarSucceed(Texture2D texture, int genderIdx, bool isDefaultAvatar) {
            Debug.Log("[ViewerRequestToJoinMenuView][OnLoadedAvatarSucceed]");
            if(avatarIconImage != null) {
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(texture, avatarIconImage.material, genderIdx, isDefaultAvatar);
            } else {
                Debug.LogError("[ViewerRequestToJoinMenuView][OnLoadedAvatarSucceed] Can't find UI.");
            }
        }
        private void OnLoadedAvatarFailed(string errorMsg) {
            Debug.LogError("[ViewerRequestToJoinMenuView][OnLoadedAvatarFailed]: "+errorMsg);
            // On failure, the default icon is applied with gender index 1 and marked as a default
            // avatar; without an image, only an error is logged.
            int genderIdx = 1;
            if(avatarIconImage != null) {
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(defaultAvatarIcon, avatarIconImage.material, genderIdx, true);
            } else {
                Debug.LogError("[ViewerRequestToJoinMenuView][OnLoadedAvatarFailed] Can't find UI.");
            }
        }

        private void SetText(TextMeshProUGUI textPro, string value)
        {
            if (textPro != null)
            {
                textPro.SetText(value);
            }
        }
    }
}
