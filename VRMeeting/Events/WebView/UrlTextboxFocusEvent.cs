/*
 * Carries a focus flag, the current url and two callbacks: one receives the full input string, the
 * other receives a key type plus a string.
 */
using System;
using VRMeeting.Menu;

namespace VRMeeting.Events.WebView
{
    public class UrlTextboxFocusEvent
    {
        public readonly bool isFocus;
        public readonly string url;
        public readonly Action<string> inputStringChangedCb;
        /// <summary>
        /// KeyType is nested in MultiLanguageKeyboardBaseController, hence the VRMeeting.Menu
        /// import.
        /// </summary>
        public readonly Action<MultiLanguageKeyboardBaseController.KeyType, string> keyPressCb;

        public UrlTextboxFocusEvent(bool isFocus, string url, Action<string> inputStringChangedCb,
            Action<MultiLanguageKeyboardBaseController.KeyType, string> keyPressCb)
        {
            this.isFocus = isFocus;
            this.url = url;
            this.inputStringChangedCb = inputStringChangedCb;
            this.keyPressCb = keyPressCb;
        }
    }
}
