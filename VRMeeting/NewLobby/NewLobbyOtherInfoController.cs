/*
 * Shows a warning icon in the lobby when the server version check fails, and opens an update
 * dialog when that icon is clicked. On enable, the icon's visibility is set from the version
 * manager. A click instantiates a version-check board and fills its dialog with localized texts.
 * Confirming the dialog publishes a close event on the shared event bus.
 */
using UnityEngine;
using SmartLocalization;

namespace VRMeeting.NewLobby
{
    public class NewLobbyOtherInfoController : NewLobbyBaseController
    {
        /// <summary>
        /// Visible only while the server version is reported invalid; updated on enable.
        /// </summary>
        [SerializeField]
        private GameObject versionWarningIcon;

        /// <summary>
        /// The icon state is read once per enable, so a version change while this object stays
        /// enabled shows up only after it is re-enabled.
        /// </summary>
        protected override void OnEnabled()
        {
            if (VRMeetingVersionControlManager.instance.IsServerVersionValid)
            {
                versionWarningIcon.SetActive(false);
            }
            else
            {
                versionWarningIcon.SetActive(true);
            }
        }

        protected override void OnDisabled()
        {
        }

        protected override void OnNewlobbyBtnClicked(Events.UI.NewLobbyBtnClickedEvent theEvent)
        {
        }

        protected override void OnNewlobbyInitialUI(Events.UI.NewLobbyInitialUIEvent theEvent)
        {
        }

        /// <summary>
        /// Every call builds a fresh dialog board, so repeated clicks create separate boards.
        /// </summary>
        public void OnVersionWarningIconClicked()
        {
            OpenVersionValidationMenu();
        }

        private void OpenVersionValidationMenu()
        {
            NewLobbyVersionCheckDialogController versionValidationMenu = null;
            if (versionValidationMenu == null)
            {
                // The board is placed at a fixed world position, turned 180 degrees about Y, and
                // scaled up fivefold.
                GameObject versionCheckBoard = Instantiate(VRMeetingPrefabManager.instance.LobbyPrefab.NewLobbyMenuPrefabsCategory.versionCheckBoard, new Vector3(0.0042f, 1.374f, -2.3f), Quaternion.Euler(0,180,0));
                versionCheckBoard.transform.localScale = Vector3.one * 5.0f;
                versionValidationMenu = versionCheckBoard.GetComponent<NewLobbyVersionCheckDialogController>();
            }

            // All-in-one headsets get no third text, so only other devices receive the
            // desktop-website link line.
            if (NewLobbyUtils.IsAIOHeadsetDevice())
            {
                versionValidationMenu.InitCommonDialog(
                    UpdateText("STRING_MessageMenu_VersionCheck_Title_NonBlock", "New update available"),
                    UpdateText("STRING_MessageMenu_VersionCheck_Content_NonBlock_VR", "VR Content"),
                    null,
                    UpdateText("STRING_MessageMenu_Btn_OK", "OK"),
                    null,
                    null,
                    OnConfirmBtnClicked,
                    null,
                    null);
            }
            else
            {
                versionValidationMenu.InitCommonDialog(
                    UpdateText("STRING_MessageMenu_VersionCheck_Title_NonBlock", "New update available"),
                    UpdateText("STRING_MessageMenu_VersionCheck_Content_NonBlock_VR", "VR Content"),
                    UpdateText("STRING_Viewer_VersionCheck_Link1_VR", "Open Sync website on desktop"),
                    UpdateText("STRING_MessageMenu_Btn_OK", "OK"),
                    null,
                    null,
                    OnConfirmBtnClicked,
                    null,
                    null);
            }
        }

        private void OnConfirmBtnClicked(bool dontShowAgain)
        {
            // The dialog is closed through the event bus, by type ServerVersion, method Close,
            // target All, rather than by destroying the board here.
            CommonComponent.EventBus.TriggerEvent(new Events.UI.NewLobbyVersionCheckEvent(Events.UI.VersionCheckOverlayDisplayType.ServerVersion, Events.UI.VersionCheckOverlayDisplayMethod.Close, Events.UI.VersionCheckOverlayTarget.All));
        }

        private string UpdateText(string key, string defaultText)
        {
            // A missing or empty translation falls back to defaultText; for example, an empty
            // value for the OK key yields "OK".
            string text = LanguageManager.Instance.GetTextValue(key);
            return string.IsNullOrEmpty(text) ? defaultText : text;
        }
    }
}
