/*
 * Menu view whose ChangeLanguage fills the message text with the localized upsell message;
 * messageText must be assigned.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Upsell
{
    public class PDSToolUpsellMenuView : MenuView
    {
        [SerializeField] private TextMeshProUGUI messageText;
        public void ChangeLanguage()
        {
            messageText.text = LanguageManager.Instance.GetTextValue("STRING_SyncMenu_UpsellMessage");
        }
    }
}
