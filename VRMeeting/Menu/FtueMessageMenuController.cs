/*
 * Fills a message panel: the title is set as given, and the message is looked up by localization
 * key. The base view and model hooks are empty.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// A first-time-use message panel: a title and a localized message.
    /// </summary>
    public class FtueMessageMenuController : MenuController
    {
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI messageText;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void SetTitle(string title)
        {
            titleText.text = title;
        }

        public void SetMessageByLocalizationKey(string key)
        {
            // The looked-up value is used as is, with no fallback to the key when the text is
            // missing.
            messageText.text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
        }
    }
}
