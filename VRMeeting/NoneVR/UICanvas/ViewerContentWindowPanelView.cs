/*
 * Holds the content window panel's header texts and its two arrow buttons. The browser title is
 * refreshed from localization only when OnLanguageChange is called, and the content title is set
 * as given. Both arrows are always shown or hidden together.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    public class ViewerContentWindowPanelView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI browserViewTitleText;
        [SerializeField]
        private TextMeshProUGUI contentViewTitleText;
        [SerializeField]
        private Button rightArrowButton;
        [SerializeField]
        private Button leftArrowButton;

        public void OnLanguageChange() {
            // Needs browserViewTitleText assigned, and the lookup result is used as returned, with
            // no fallback to the key.
            browserViewTitleText.text = LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_ContentWindowPanelTitle");
        }
        public void SetContentViewTitle(string value)
        {
            contentViewTitleText.SetText(value);
        }

        public void SetRightLeftButtonVisible(bool value)
        {
            // A missing button is skipped, and SetActive is called only when the state actually
            // differs.
            if (rightArrowButton != null && rightArrowButton.gameObject.activeSelf != value)
            {
                rightArrowButton.gameObject.SetActive(value);
            }
            if (leftArrowButton != null && leftArrowButton.gameObject.activeSelf != value)
            {
                leftArrowButton.gameObject.SetActive(value);
            }
        }
    }
}
