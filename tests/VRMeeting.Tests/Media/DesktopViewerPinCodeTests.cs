/*
 * Checks the pin dialog of the desktop viewer on its own, without a world. The dialog is built
 * inactive so its spawner field can be set before it runs, then turned on so it opens the shared
 * keyboard. A pin is typed on the keyboard and the access button is pressed: "1234" is refused
 * with the error message shown, and "ab12" reaches the callback. UnityHost is reset both at the
 * start and in Dispose, so no state is left from other tests or passed on to them.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.PDS.UI.Panel;
using Xunit;

namespace VRMeeting.Tests.Media
{
    public class DesktopViewerPinCodeTests : IDisposable
    {
        public void Dispose()
        {
            UnityHost.Reset();
        }

        [Fact]
        public void ThePinTypedOnTheKeyboardOpensTheViewerOnlyWhenItHasFourLettersAndDigits()
        {
            UnityHost.Reset();
            var dialog = new GameObject("PinCodeDlg");
            // Kept inactive so its components only start once the field below is set.
            dialog.SetActive(false);
            PDSDesktopViewerPinCodeDlgController pin = dialog.AddComponent<PDSDesktopViewerPinCodeDlgController>();
            // The spawner is set through the shared wiring helper, as the field is not public.
            RemoteDesktopTests.Wire(pin, "keyboardSpawner", dialog.AddComponent<BaseKeyBoardSpawner>());
            string opened = null;
            pin.SetOnAccessBtnClickCallback(p => opened = p);
            dialog.SetActive(true);
            UnityHost.Run(2);
            MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
            Assert.True(keyboard.gameObject.activeSelf);
            // Lower case, so the letters typed below arrive as given.
            keyboard.SwitchToLowerCase();

            foreach (char c in "1234") keyboard.OnKeyEnter(c.ToString());
            keyboard.OnEnterKeyPressed();
            pin.OnAccessBtnClick();
            // All-digit pins are refused: the callback never runs.
            Assert.Null(opened);
            Assert.True(dialog.transform.Find("errorPinCodeMsgObj").gameObject.activeSelf);

            // Opens the keyboard again for the second pin.
            pin.OnPinCodeInputClick();
            foreach (char c in "ab12") keyboard.OnKeyEnter(c.ToString());
            keyboard.OnEnterKeyPressed();
            pin.OnAccessBtnClick();
            // The callback gets exactly "ab12", so the earlier digits did not stay in the input.
            Assert.Equal("ab12", opened);
        }
    }
}
