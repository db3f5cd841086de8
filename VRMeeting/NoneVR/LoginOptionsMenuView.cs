/*
 * Shows or hides the avatar-select, settings and send-log buttons of the login options menu, and
 * refills its labels from the localization manager. All three visibility setters go through one
 * helper that ignores unassigned buttons. The labels change only when OnLanguageChange is called.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// View of the viewer's login options menu: which option buttons show, and their texts in the current language.
    /// </summary>
    public class LoginOptionsMenuView : MenuView
    {
        [SerializeField] private GameObject avatarSelectButton = null;
        [SerializeField] private GameObject settingButton = null;
        [SerializeField] private GameObject sendLogButton = null;
        [SerializeField] private Text[] texts = new Text[0];
        [SerializeField] private string[] textKeys = new string[0];

        public void SetAvatarSelectButtonVisible(bool visible)
        {
            SetVisible(avatarSelectButton, visible);
        }

        public void SetSettingButtonVisible(bool visible)
        {
            SetVisible(settingButton, visible);
        }

        public void SetSendLogButtonVisible(bool visible)
        {
            SetVisible(sendLogButton, visible);
        }

        public void OnLanguageChange()
        {
            // Texts and keys pair by index, and the loop stops at the shorter array, so 3 texts
            // with 2 keys update only the first two labels.
            for (int i = 0; i < texts.Length && i < textKeys.Length; i++)
            {
                texts[i].text = LanguageManager.Instance.GetTextValue(textKeys[i]);
            }
        }

        private static void SetVisible(GameObject button, bool visible)
        {
            if (button != null)
            {
                button.SetActive(visible);
            }
        }
    }
}
