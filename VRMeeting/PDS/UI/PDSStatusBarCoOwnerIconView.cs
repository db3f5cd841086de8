/*
 * Fills in the parts of the co-owner icon. The avatar is switched to the default icon, the name is
 * set as given, and the remove hint gets its localized string. Each setter skips any field left
 * unassigned in the inspector, so a missing reference leaves that part unchanged.
 */
using TMPro;
using UnityEngine;
using VRMeeting.Users;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The co-owner icon's look: the co-owner's avatar icon (the default icon, no snapshot is loaded here), name and
    /// the remove hint.
    /// </summary>
    public class PDSStatusBarCoOwnerIconView : MonoBehaviour
    {
        [SerializeField] private TextMeshPro userName = null;
        [SerializeField] private TextMeshPro removeHintText = null;
        [SerializeField] private GameObject avatarIconGo = null;
        [SerializeField] private GameObject defaultAvatarIconGo = null;

        /// <summary>
        /// Only null is checked; no user data is read. A non-null user always ends with the avatar
        /// icon hidden and the default icon shown.
        /// </summary>
        public void LoadAndShowAvatarIcon(User inUser)
        {
            if (null == inUser)
            {
                Debug.LogError("[PDSStatusBarCoOwnerIconView][LoadAndShowAvatarIcon] inUser is null");
                return;
            }
            if (null != avatarIconGo)
            {
                avatarIconGo.SetActive(false);
            }
            if (null != defaultAvatarIconGo)
            {
                defaultAvatarIconGo.SetActive(true);
            }
        }

        public void SetUserName(string inName)
        {
            if (null != userName)
            {
                userName.text = inName;
            }
        }

        /// <summary>
        /// The hint is looked up by key once per call, so it does not follow a later language
        /// change by itself.
        /// </summary>
        public void SetupL10n()
        {
            if (null != removeHintText)
            {
                removeHintText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_CoOwner_Remove");
            }
        }
    }
}
