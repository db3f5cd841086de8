using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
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

        [Fact]
        public void EachLanguageFileHoldsEveryTextKeyTheProgramNames()
        {
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "../../.."));
            var named = new HashSet<string>();
            foreach (string folder in new[] { "001_part", "002_Assets", "004_AvatarSDKSrc" })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(root, folder), "*.cs", SearchOption.AllDirectories))
                {
                    foreach (Match key in Regex.Matches(File.ReadAllText(file), "\"(STRING_\\w+)\""))
                    {
                        named.Add(key.Groups[1].Value);
                    }
                }
            }
            foreach (string language in new[] { "en-US", "zh-TW" })
            {
                LanguageManager.Instance.ChangeLanguage(language);
                Assert.Empty(named.Where(key => LanguageManager.Instance.GetTextValue(key) == null));
            }
        }

        private static string ThisFile([CallerFilePath] string path = "")
        {
            return path;
        }
    }
}
