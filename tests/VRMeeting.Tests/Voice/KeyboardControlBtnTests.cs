/*
 * Checks the control buttons of the sign-in menu's keyboard inside a LoginWorld. The clear button
 * is enabled only while there is text. In the lobby the voice, language and settings buttons are
 * off, and a password field shows the visibility buttons. The close button hides the keyboard,
 * drops what was typed and logs no error. One keyboard instance from the manager serves both
 * fields, and Button finds a named InteractButton under its controller.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Tests.Login;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class KeyboardControlBtnTests
    {
        [Fact]
        public void TheSignInKeyboardOffersTheLobbysButtonsShowsThePasswordOnesAndItsCloseButtonEndsTheTyping()
        {
            using (var world = new LoginWorld())
            {
                ViveportUserLoginMenuController menu = SignInTests.WaitForLoginMenu();
                // The mail's keyboard (the field emptied of a mail an earlier sign-in kept): its clear button is on only
                // while there is text to clear.
                SignInTests.Type(() => SignInTests.Press(menu, "UsernameField"), "");
                SignInTests.Press(menu, "UsernameField");
                // The manager keeps a single keyboard, so the same instance and its buttons serve
                // the password field later.
                MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
                KeyboardControlBtnController buttons = keyboard.GetComponent<KeyboardControlBtnController>();
                Assert.False(Button(buttons, "clearStringBtn").IsEnable);
                SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_a");
                Assert.True(Button(buttons, "clearStringBtn").IsEnable);
                // Pressing clear with the right hand empties the input and turns the clear button
                // off again.
                Button(buttons, "clearStringBtn").OnPressDown(Hand.RIGHT, null);
                Assert.Equal("", keyboard.CurrentInputString);
                Assert.False(Button(buttons, "clearStringBtn").IsEnable);

                SignInTests.Press(menu, "PasswordField");

                // In the lobby: no voice typing, language change or settings; a password hides its text.
                Assert.False(Button(buttons, "voiceBtn").IsEnable);
                Assert.False(Button(buttons, "changeLanguageBtn").IsEnable);
                Assert.False(Button(buttons, "settingBtn").IsEnable);
                // A password field shows the visibility root and hides the clear button;
                // "inVisibleBtn" is the one that shows.
                Assert.True(buttons.transform.Find("visibleBtnRoot").gameObject.activeSelf);
                Assert.False(Button(buttons, "clearStringBtn").gameObject.activeSelf);
                Assert.True(Button(buttons, "inVisibleBtn").gameObject.activeSelf);

                // A key is typed before closing, so the empty password asserted below shows that
                // closing drops the typed text.
                SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_x");
                var errors = new List<string>();
                // Only errors are collected, and only while the keyboard closes; the handler is
                // removed again before the asserts.
                Application.LogCallback onLog = (message, stackTrace, type) => { if (type == LogType.Error) errors.Add(message); };
                Application.logMessageReceived += onLog;
                Button(buttons, "closeBtn").OnPressDown(Hand.RIGHT, null);
                Assert.True(UnityHost.RunUntil(() => !keyboard.gameObject.activeSelf, 300));
                Application.logMessageReceived -= onLog;
                Assert.Equal("", menu.GetLoginModel().Password);
                // Its voice typing stops with it and tells the (not yet connected) local player so, without an error.
                Assert.Empty(errors);
            }
        }

        /// <summary>
        /// Transform.Find returns null for an unknown name, so a misspelled button name throws on
        /// GetComponent instead of returning null.
        /// </summary>
        private static InteractButton Button(KeyboardControlBtnController buttons, string name)
        {
            return buttons.transform.Find(name).GetComponent<InteractButton>();
        }
    }
}
