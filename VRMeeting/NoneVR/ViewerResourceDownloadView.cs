/*
 * Drives the viewer's resource download screen, made of a progress panel and a separate error
 * menu. The panel has a fill bar and percentage text, and the error menu's title, message and
 * button labels are either localized defaults or caller-supplied strings. The panel and the menu
 * are shown and hidden independently by their own setters.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// The viewer's resource download panel (progress bar and percentage) and its download error menu (title, message,
    /// retry and quit buttons).
    /// </summary>
    public class ViewerResourceDownloadView : Menu.MenuView
    {
        [SerializeField]
        private GameObject resourceDownloadPanel;
        [SerializeField]
        private Image progressBarImage;
        [SerializeField]
        private TextMeshProUGUI progressText;
        [SerializeField]
        private GameObject errorMenu;
        [SerializeField]
        private TextMeshProUGUI errorTitleText;
        [SerializeField]
        private TextMeshProUGUI errorContentText;
        [SerializeField]
        private TextMeshProUGUI errorConfirmBtnText;
        [SerializeField]
        private TextMeshProUGUI errorCancelBtnText;

        public void OnLanguageChange()
        {
            // Only the title and the button labels get localized defaults; the message text is set
            // only by SetErrorMessage.
            errorTitleText.text = LanguageManager.Instance.GetTextValue("STRING_DownloadAssets_MessageTitle");
            errorConfirmBtnText.text = LanguageManager.Instance.GetTextValue("STRING_DownloadAssets_Retry_Btn");
            errorCancelBtnText.text = LanguageManager.Instance.GetTextValue("STRING_DownloadAssets_Quit_Btn");
        }

        public void SetResourceDownloadPanelActive(bool value)
        {
            resourceDownloadPanel.SetActive(value);
        }

        public void SetResrouceDownloadProgress(float progress)
        {
            progressBarImage.fillAmount = progress;
            // The fill takes the raw value while the text clamps to 0..1 first, so 0.456 shows 46%
            // and 1.2 shows 100%.
            progressText.text = Mathf.RoundToInt(Mathf.Clamp01(progress) * 100f) + "%";
        }

        public void SetErrorMenuVisible(bool value)
        {
            errorMenu.SetActive(value);
        }

        public void SetErrorMessage(string title, string content, string confirmText, string cancelText)
        {
            // These strings replace the localized labels until OnLanguageChange runs again.
            errorTitleText.text = title;
            errorContentText.text = content;
            errorConfirmBtnText.text = confirmText;
            errorCancelBtnText.text = cancelText;
        }
    }
}
