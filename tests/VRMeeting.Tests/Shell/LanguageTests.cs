using SmartLocalization;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SyncMenu.Upsell;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class LanguageTests
    {
        [Fact]
        public void ChangingTheLanguageChangesTheTextsTheMenusShow()
        {
            using (new AppRun(new string[0]))
            {
                LanguageManager.Instance.ChangeLanguage("en-US");
                // Signed in: the settings are the user's.
                VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
                var upsell = new GameObject("ToolUpsellMenu");
                upsell.AddComponent<PDSToolUpsellMenuView>();
                upsell.AddComponent<PDSToolUpsellMenuController>();
                var page = new GameObject("LanguageSettings");
                page.AddComponent<PDSLanguageSettingsMenuView>();
                var settings = page.AddComponent<PDSLanguageSettingsMenuController>();
                TMPro.TextMeshProUGUI upsellText = upsell.GetComponentInChildren<TMPro.TextMeshProUGUI>();
                TMPro.TextMeshProUGUI pageTitle = page.transform.Find("appLanguageText").GetComponent<TMPro.TextMeshProUGUI>();
                Assert.Equal("Upgrade to use this tool.", upsellText.text);
                Assert.Equal("App language", pageTitle.text);

                settings.OnZhTwSelected();

                Assert.Equal("升級後即可使用此工具。", upsellText.text);
                Assert.Equal("應用程式語言", pageTitle.text);
                Assert.Equal("zh-TW", PDSSettingsUtils.GetLanguage());
            }
        }
    }
}
