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
            UnityHost.Reset();
            var keys = new List<string>();
            try
            {
                // a menu opens the keyboard for a password field
                MultiLanguageKeyboardManager manager = ManagerComponent<MultiLanguageKeyboardManager>.Instance;
                manager.CreateOrReOpenKeyboard(7, Vector3.zero, Vector3.one, Vector3.zero, CurrentKeyboardPlace.Room, true,
                    () => keys.Add("closed"), (type, text) => keys.Add(type + ":" + text), null);
                manager.SetPrivate(true);
                UnityHost.Step();

                MultiLanguageKeyboardBaseController keyboard = manager.Keyboard;
                keyboard.OnKeyEnter("a");
                keyboard.SwitchToUpperCase();
                keyboard.OnKeyEnter("b");
                keyboard.OnMoveCursorPreviousPressed();
                manager.SetKeyboardLanguage(KeyboardLanguageType.ChineseZhuyin);
                keyboard.OnKeyEnter("ㄅ");
                Assert.Equal("aㄅB", manager.GetText());
                Assert.Equal("***", keyboard.GetComponentInChildren<MultiLanguageKeyboardBaseView>().transform.Find("currentText").GetComponent<TMPro.TMP_Text>().text);

                keyboard.OnBackEnter();
                keyboard.OnEnterKeyPressed();
                // another menu takes the keyboard over: the first is told its keyboard closed
                manager.CreateOrReOpenKeyboard(8, Vector3.zero, Vector3.one, Vector3.zero, CurrentKeyboardPlace.Room, true, null, null, null);
            }
            finally
            {
                UnityHost.Reset();
            }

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
                manager.Keyboard.OnKeyEnter("x");
                manager.Keyboard.OnSpaceEnter();
                Assert.Equal(dictated, manager.GetText());
            }
        }
    }
}
