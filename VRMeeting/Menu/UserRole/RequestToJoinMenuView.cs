/*
 * Fills the join-request pop-up with localized button and prompt texts, the requester's name and
 * an avatar picture. The name is set at once. The avatar arrives later through the snapshot
 * manager's success or failure callback, and both callbacks write into avatarIconRenderer's
 * material.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;
using VRMeeting.Users;

namespace VRMeeting.Menu.UserRole
{
    public class RequestToJoinMenuView : MenuView
    {
        /// <summary>
        /// These are the keys ChangeLanguage looks up in LanguageManager, one for each localized
        /// label.
        /// </summary>
        private const string acceptLocalizationKey                  = "STRING_MessageMenu_Btn_Accept";
        private const string denyLocalizationKey                    = "STRING_MessageMenu_Btn_Deny";
        private const string requestJoinTextLocalizationKey         = "STRING_PersonalOffice_RequestMessage_Owner_RequestToEnter";

        [SerializeField]
        TextMeshPro denyButtonText;

        [SerializeField]
        TextMeshPro acceptButtonText;

        [SerializeField]
        TextMeshPro nameText;

        [SerializeField]
        TextMeshPro requestJoinText;

        [SerializeField]
        Texture2D defaultAvatarIcon;

        [SerializeField]
        SpriteRenderer avatarIconRenderer;

        public void ChangeLanguage()
        {
            // Each lookup runs even when its label is unassigned. A null or empty result keeps the
            // label's current text instead of blanking it.
            string s = LanguageManager.Instance.GetTextValue(acceptLocalizationKey);

            if (acceptButtonText != null)
            {
                acceptButtonText.text = string.IsNullOrEmpty(s) ? acceptButtonText.text : s;
            }

            s = LanguageManager.Instance.GetTextValue(denyLocalizationKey);

            if (denyButtonText != null)
            {
                denyButtonText.text = string.IsNullOrEmpty(s) ? denyButtonText.text : s;
            }

            s = LanguageManager.Instance.GetTextValue(requestJoinTextLocalizationKey);

            if (requestJoinText != null)
            {
                requestJoinText.text = string.IsNullOrEmpty(s) ? requestJoinText.text : s;
            }
        }

        public void SetUserName(string userName)
        {
            nameText.text = userName;
        }

        /// <summary>
        /// user and its Profile are dereferenced directly, so both must be non-null.
        /// </summary>
        public void SetUserInfo(User user)
        {
            UserProfile userProfile = user.Profile;
            nameText.text = userProfile.Name;

            // The icon changes only when one of the callbacks runs, while the name is already
            // shown.
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(
                user,
                OnLoadedAvatarSucceed,
                OnLoadedAvatarFailed);
        }


        public void SetUserInfo(string userId, string userName, int avatarIndex, long avatarId)
        {
            nameText.text = userName;

            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(userId, avatarIndex, avatarId,
                OnLoadedAvatarSucceed,
                OnLoadedAvatarFailed);
        }

        /// <summary>
        /// Passes the loader's texture, gender index and default flag straight to the shared setup.
        /// </summary>
        void OnLoadedAvatarSucceed(Texture2D texture, int genderIdx, bool isDefaultAvatar)
        {
            Debug.Log("[RequestToJoinMenuView][OnLoadedAvatarSucceed]");
            VRMeetingAvatarSnapshotManager.SetupAvatarTexture(
                texture,
                avatarIconRenderer.material,
                genderIdx,
                isDefaultAvatar);    
        }

        void OnLoadedAvatarFailed(string errorMsg)
        {
            Debug.LogError("[RequestToJoinMenuView][OnLoadedAvatarFailed]: " + errorMsg);

            // On failure the serialized defaultAvatarIcon is used with gender index 1 and is
            // flagged as the default avatar.
            int genderIdx = 1;

            VRMeetingAvatarSnapshotManager.SetupAvatarTexture(
                defaultAvatarIcon,
                avatarIconRenderer.material,
                genderIdx,
                true);    
        }
    }
}
