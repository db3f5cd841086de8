/*
 * Shows the prompt a content-window owner sees when someone requests control: the requester's name
 * and avatar, plus accept and reject buttons. Labels are filled from localization keys on every
 * enable, and again whenever a language-settings event arrives while the view is enabled; the
 * listener is added in OnEnable and removed in OnDisable. Avatar loading is asynchronous: the
 * default icon is shown at once and is replaced only when the snapshot manager reports success.
 */
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Users;

namespace VRMeeting.PDS.UI
{
    public class PDSRequestWindowControlUiView : MonoBehaviour
    {
        [SerializeField]
        private InteractButton acceptBtn;
        [SerializeField]
        private InteractButton cancelBtn;
        [SerializeField]
        private TextMeshPro requesterName;
        [SerializeField]
        private SpriteRenderer avatarIcon;
        [SerializeField]
        private GameObject avatarIconGo;
        [SerializeField]
        private GameObject defaultAvatarIconGo;
        [SerializeField]
        private TextMeshPro someoneRequestControlText;
        [SerializeField]
        private TextMeshPro acceptBtnText;
        [SerializeField]
        private TextMeshPro cancelBtnText;

        /// <summary>
        /// Texts are refreshed here because language changes made while the view was disabled are
        /// not heard.
        /// </summary>
        private void OnEnable()
        {
            SetupL10nHintTexts();
            CommonComponent.EventBus.StartListeningEvent<Events.PDS.PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<Events.PDS.PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        /// <summary>
        /// A null user is only logged, and the icon objects are left as they were. For a valid user
        /// the default icon is shown first. OnLoadedAvatarSucceed or OnLoadedAvatarFailed then
        /// swaps it or keeps it when the load finishes.
        /// </summary>
        public void LoadAndShowAvatarIcon(User inUser)
        {
            Debug.Log("[PDSRequestWindowControlUiView][LoadAndShowAvatarIcon][Enter]");

            if (null != inUser)
            {
                Debug.Log("[PDSRequestWindowControlUiView][LoadAndShowAvatarIcon] Try to load icon for user : " + inUser.Profile.Name);
                avatarIconGo.SetActive(false);
                defaultAvatarIconGo.SetActive(true);
                VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(inUser,
                    OnLoadedAvatarSucceed, OnLoadedAvatarFailed);
            }
            else
            {
                Debug.LogError("[PDSRequestWindowControlUiView][LoadAndShowAvatarIcon] inUser is null");
            }

            Debug.Log("[PDSRequestWindowControlUiView][LoadAndShowAvatarIcon][Leave]");
        }

        /// <summary>
        /// Renderer.material gives avatarIcon its own material instance, so the texture set here
        /// affects only this icon. The real avatar object is shown only after the texture is in
        /// place.
        /// </summary>
        private void OnLoadedAvatarSucceed(Texture2D inTexture, int inGenderIdx, bool inIsDefaultAvatar)
        {
            Debug.Log("[PDSRequestWindowControlUiView][OnLoadedAvatarSucceed]");
            VRMeetingAvatarSnapshotManager.SetupAvatarTexture(inTexture, avatarIcon.material, inGenderIdx, inIsDefaultAvatar);
            avatarIconGo.SetActive(true);
            defaultAvatarIconGo.SetActive(false);
        }

        /// <summary>
        /// On failure the default icon stays visible, which matches the state set before the load
        /// began.
        /// </summary>
        private void OnLoadedAvatarFailed(string inErrMsg)
        {
            Debug.LogError("[PDSRequestWindowControlUiView][OnLoadedAvatarFailed] Err : " + inErrMsg);
            avatarIconGo.SetActive(false);
            defaultAvatarIconGo.SetActive(true);
        }

        public void SetUserName(string inName)
        {
            Debug.Log("[PDSRequestWindowControlUiView][SetUserName] inName : " + inName);
            requesterName.text = inName;
        }

        /// <summary>
        /// Both button setters skip an unassigned button instead of throwing.
        /// </summary>
        public void SetAcceptBtnEnable(bool inEnable)
        {
            Debug.Log("[PDSRequestWindowControlUiView][SetAcceptBtnEnable] inEnable : " + inEnable);
            if (null != acceptBtn)
            {
                acceptBtn.SetBtnEnable(inEnable);
            }
        }

        public void SetCancelBtnEnable(bool inEnable)
        {
            Debug.Log("[PDSRequestWindowControlUiView][SetCancelBtnEnable] inEnable : " + inEnable);
            if (null != cancelBtn)
            {
                cancelBtn.SetBtnEnable(inEnable);
            }
        }

        /// <summary>
        /// Only the Language setting triggers a refresh. Other setting changes and null events are
        /// ignored.
        /// </summary>
        private void OnPDSSettingsChangedEvent(Events.PDS.PDSSettingsChangedEvent inEvent)
        {
            if (null != inEvent && inEvent.settingItemId == SettingsItemId.Language)
            {
                SetupL10nHintTexts();
            }
        }

        private void SetupL10nHintTexts()
        {
            if (null != someoneRequestControlText)
            {
                someoneRequestControlText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_AcceptRejectPermissionWindow_SomeOneRequestMsg");
            }
            if (null != acceptBtnText)
            {
                acceptBtnText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_AcceptRejectPermissionWindow_AcceptBtnText");
            }
            if (null != cancelBtnText)
            {
                cancelBtnText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_AcceptRejectPermissionWindow_RejectBtnText");
            }
        }
    }
}
