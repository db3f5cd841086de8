/*
 * Menu view paired with PDSDesktopAioDisableMenuController, which calls ChangeLanguage on Awake
 * and on each language change; it holds the message text and two localization keys.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Upsell
{
    public class PDSDesktopAioDisableMenuView : MenuView
    {
        [SerializeField] private TextMeshProUGUI messageText;
        private const string sunriseAndQuestKey = "STRING_MessageMenu_Message_SunriseDesktop";
        private const string otherAioKey = "STRING_MessageMenu_Message_AIODesktop";
        public void ChangeLanguage()
        {
            
        }
    }
}
