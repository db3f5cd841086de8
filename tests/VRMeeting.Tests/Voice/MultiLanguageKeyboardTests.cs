/*
 * Drives the multilingual keyboard manager directly. It covers opening for a caller id, private
 * input, case, cursor moves, Zhuyin, backspace and enter, handing the keyboard to another caller,
 * and dictation past the length limit blocking further keys. The callbacks given at creation
 * record key events as "TYPE:text" and a close as "closed". That log is compared in order after
 * the world is disposed.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    [Collection("UnityHost")]
    public class MultiLanguageKeyboardTests
    {
        [Fact]
        public void PrivateTextTypedWithCaseCursorAndZhuyinIsHiddenAndOutputOnEnter()
        {
            // The world is disposed in finally, before the recorded key log is compared.
            var world = new VRMeeting.Tests.Login.LoginWorld();
            var keys = new List<string>();
            try
            {
                // a menu opens the keyboard for a password field
                MultiLanguageKeyboardManager manager = ManagerComponent<MultiLanguageKeyboardManager>.Instance;
                // Caller 7 opens the keyboard. Its close callback adds "closed" and its key
                // callback adds "type:text".
                manager.CreateOrReOpenKeyboard(7, Vector3.zero, Vector3.one, Vector3.zero, CurrentKeyboardPlace.Room, true,
                    () => keys.Add("closed"), (type, text) => keys.Add(type + ":" + text), null);
                // Private mode makes the view show one asterisk per character instead of the text.
                manager.SetPrivate(true);
                UnityHost.Step();

                MultiLanguageKeyboardBaseController keyboard = manager.Keyboard;
                Transform keyView = keyboard.transform.Find("engKeysPanel");
                // Trace: "a", then upper case, so "B" gives "aB", and LeftKey puts the cursor
                // between them.
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "Key_a");
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "UpperCaseKey");
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "Key_b");
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "LeftKey");
                manager.SetKeyboardLanguage(KeyboardLanguageType.ChineseZhuyin);
                // (the keyboard's layout has no Zhuyin key to press)
                keyboard.OnKeyEnter("ㄅ");
                Assert.Equal("aㄅB", manager.GetText());
                Assert.Equal("***", keyboard.GetComponentInChildren<MultiLanguageKeyboardBaseView>().transform.Find("currentText").GetComponent<TMPro.TMP_Text>().text);

                // Backspace removes "ㄅ" before the cursor, so Enter outputs "aB", recorded as
                // "OUTPUT:aB".
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "BackKey");
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "EnterKey");
                // another menu takes the keyboard over: the first is told its keyboard closed
                manager.CreateOrReOpenKeyboard(8, Vector3.zero, Vector3.one, Vector3.zero, CurrentKeyboardPlace.Room, true, null, null, null);
            }
            finally
            {
                world.Dispose();
            }

            // The case switch shows up in the typed "CHAR:B", and "closed" comes last, from caller
            // 8 taking the keyboard over.
            Assert.Equal(new[] { "CHAR:a", "CHAR:B", "CHAR:ㄅ", "BACKSPACE:", "OUTPUT:aB", "closed" }, keys);
        }

        [Fact]
        public void AKeyAfterADictationOverTheLengthLimitIsNotTaken()
        {
            using (var world = new VRMeeting.Tests.Login.LoginWorld())
            {
                MultiLanguageKeyboardManager manager = ManagerComponent<MultiLanguageKeyboardManager>.Instance;
                manager.CreateOrReOpenKeyboard(7, Vector3.zero, Vector3.one, Vector3.zero, CurrentKeyboardPlace.Room, true, null, null, null);
                UnityHost.Step();
                // A long dictation (as the speech results reach the keyboard's voice typing space) passes the 128 letters.
                string dictated = string.Join(" ", System.Linq.Enumerable.Repeat("book the large room", 8));
                manager.Keyboard.GetComponentInChildren<VRMeeting.Menu.MultiLangKeyboard.VRMeetingMulKbInputSpaceView>().AppendContentText(dictated);
                Transform keyView = manager.Keyboard.transform.Find("engKeysPanel");
                // Neither key is taken once the text is over the limit, so the text stays exactly
                // the dictation.
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "Key_x");
                VRMeeting.Tests.Login.SignInTests.Press(keyView, "SpaceKey");
                Assert.Equal(dictated, manager.GetText());
            }
        }
    }
}
