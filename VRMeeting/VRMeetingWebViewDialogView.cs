/*
 * Sets a web dialog's title text and its close button's localized text, skipping whichever text
 * field is not assigned.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The frame of a web dialog (help and legal pages): its title and the close button's text in the current language.
    /// </summary>
    public class VRMeetingWebViewDialogView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshPro titleText = null;
        [SerializeField]
        private TextMeshPro closeBtnText = null;

        public void SetTitleText(string title)
        {
            if (null != titleText)
            {
                titleText.text = title;
            }
        }

        public void ChangeLanguage()
        {
            if (null != closeBtnText)
            {
                // The close button's label is looked up again on each call, so calling this after
                // a language switch refreshes it.
                closeBtnText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_Close");
            }
        }
    }
}
