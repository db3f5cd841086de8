using UnityEngine;
using VRMeeting.SyncMenu.Upsell;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class LanguageTests
    {
        [Fact]
        public void ChangingTheLanguageChangesTheTextsTheMenusShow()
        {
            UnityHost.Reset();
            var menu = new GameObject("ToolUpsellMenu");
            menu.AddComponent<PDSToolUpsellMenuView>();
            menu.AddComponent<PDSToolUpsellMenuController>();
            var message = menu.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            // The developers' language switch (its buttons drawn in OnGUI).
            new GameObject("LanguageSwitch").AddComponent<TestChangeLanguage>();

            GUI.PressButton("English");
            UnityHost.Step();
            Assert.Equal("Upgrade to use this tool.", message.text);

            GUI.PressButton("繁體中文");
            UnityHost.Step();
            Assert.Equal("升級後即可使用此工具。", message.text);
            UnityHost.Reset();
        }
    }
}
