/*
 * Drives the legal links of the sign-in menu in a started program. Each press opens the web-page
 * legal menu with the page address and underlined title for the current language, and its close
 * button hides the menu again. The language is switched before any press, so the checks expect
 * Traditional Chinese texts and addresses. Dispose sets the language back before disposing the
 * world.
 */
using System;
using CommonComponent;
using SmartLocalization;
using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class LegalTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so each test gets its own started program,
        /// which Dispose tears down.
        /// </summary>
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            // The language is held by the shared LanguageManager.Instance, so setting it back
            // keeps later tests that compare English strings from seeing zh-TW.
            LanguageManager.Instance.ChangeLanguage("en-US");
            world.Dispose();
        }

        [Fact]
        public void PrivacyPolicyOfTheLoginMenuOpensInTheCurrentLanguageAndClosesBackToTheMenu()
        {
            ViveportUserLoginMenuController login = SignInTests.WaitForLoginMenu();
            // The language is switched after the login menu is up, so the address and title
            // checked below depend on the language in force when each button is pressed.
            LanguageManager.Instance.ChangeLanguage("zh-TW");

            login.transform.Find("PrivacyInBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // This is the one web view in the scene, and every later check reads CurrentSetUrl
            // from this same instance.
            SelteRen.WebView page = UnityEngine.Object.FindObjectOfType<SelteRen.WebView>();
            Assert.True(UnityHost.RunUntil(() => page.CurrentSetUrl == UrlUtils.PrivacyCHT, 100));
            WebpageLegalInfoMenuController legal = UnityEngine.Object.FindObjectOfType<WebpageLegalInfoMenuController>();
            // The true argument also finds an inactive title; the text includes the underline tags
            // that the menu sets.
            Assert.Equal("<u>隱私權政策</u>", legal.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);

            SignInTests.Press(legal, "closeButton");
            Assert.True(UnityHost.RunUntil(() => !legal.gameObject.activeSelf, 100));
            Assert.False(page.IsShow());
            // Closing the legal menu leaves the state machine in the state the login menu waits
            // in, with no transition.
            Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, world.App.State);

            // The legal button beside it opens the EULA.
            login.transform.Find("LegalBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            Assert.True(UnityHost.RunUntil(() => legal.gameObject.activeSelf, 100));
            Assert.Equal("<u>EULA</u>", legal.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
            SignInTests.Press(legal, "closeButton");
            Assert.True(UnityHost.RunUntil(() => !legal.gameObject.activeSelf, 100));

            // The terms of use button and the service agreement text open theirs.
            SignInTests.Press(login, "TermsOfUseBtn");
            Assert.True(UnityHost.RunUntil(() => page.CurrentSetUrl == UrlUtils.VRTermsOfUseCHT, 100));
            Assert.Equal("<u>VIVE Sync 使用條款</u>", legal.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
            SignInTests.Press(legal, "closeButton");
            Assert.True(UnityHost.RunUntil(() => !legal.gameObject.activeSelf, 100));
            SignInTests.Press(login, "ServiceAgreementText");
            // Only part of the service agreement address is matched, and its title stays in
            // English although the language is zh-TW.
            Assert.True(UnityHost.RunUntil(() => page.CurrentSetUrl.Contains("business.vendor.example/documents/"), 100));
            Assert.Equal("<u>SERVICE AGREEMENT</u>", legal.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
            SignInTests.Press(legal, "closeButton");
            Assert.True(UnityHost.RunUntil(() => !legal.gameObject.activeSelf, 100));

            // The quit button quits the app.
            SignInTests.Press(login, "QuitBtn");
            Assert.True(UnityHost.QuitRequested);
        }
    }
}
