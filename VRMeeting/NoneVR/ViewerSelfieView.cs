/*
 * Shows one selfie item for the viewer: the user's name, the avatar snapshot or a default icon,
 * and whether the item's button can be clicked. The button, name text and avatar image may be left
 * unassigned, and the setter for each of them then does nothing.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Users;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// View of the viewer's selfie item: the user's name and avatar picture (the avatar snapshot, or the default icon
    /// while there is none), whether the item can be clicked, and its texts in the current language.
    /// </summary>
    public class ViewerSelfieView : Menu.MenuView
    {
        [SerializeField] private Text userNameText = null;
        [SerializeField] private RawImage avatarImage = null;
        [SerializeField] private Button itemButton = null;
        [SerializeField] private Text[] texts = new Text[0];
        [SerializeField] private string[] textKeys = new string[0];

        public void SetItemInteractable(bool interactable)
        {
            if (itemButton != null)
            {
                itemButton.interactable = interactable;
            }
        }

        public void SetUserNameText(string userName)
        {
            if (userNameText != null)
            {
                userNameText.text = userName;
            }
        }

        public void SetupAvatarTexture(User user, Texture2D defaultAvatarIcon)
        {
            if (avatarImage == null)
            {
                return;
            }
            // A null user, missing avatar info or missing snapshot all fall back to
            // defaultAvatarIcon.
            Texture2D snapshot = user != null && user.AvatarInfo != null ? user.AvatarInfo.AvatarSnapshot : null;
            avatarImage.texture = snapshot != null ? snapshot : defaultAvatarIcon;
        }

        public void OnLanguageChange()
        {
            // Pairs texts and keys by index and stops at the shorter array, so 3 texts with 2 keys
            // leave the third text unchanged.
            for (int i = 0; i < texts.Length && i < textKeys.Length; i++)
            {
                texts[i].text = LanguageManager.Instance.GetTextValue(textKeys[i]);
            }
        }
    }
}
