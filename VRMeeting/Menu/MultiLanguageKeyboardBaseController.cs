/*
 * Keeps the typed string and a cursor index, edits them on character, space, backspace and arrow
 * input, and mirrors each change into the MultiLanguageKeyboardBaseView given through SetMenuView.
 * Every edit runs in the same order: change currentInputString at cursorIndex through AddText or
 * RemoveText, push the text and cursor to the view, then fire the string-changed, empty, dirty and
 * key-press callbacks registered by the owner. Typing stops at maxStringLength, and the current
 * letter case is applied to characters as they are added. OnEnable calls Reset, so each time the
 * keyboard is shown it starts empty, lowercase and not private, with enter and space enabled.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.UI;
using UnityEngine.XR;

namespace VRMeeting.Menu
{
    public class MultiLanguageKeyboardBaseController : MenuController
    {
        /// <summary>
        /// Only OnKeyEnter and OnSpaceEnter check this limit. Text assigned through
        /// CurrentInputString or SetInputStringAndCursorIndex is not cut to it.
        /// </summary>
        [SerializeField]
        protected int maxStringLength = 10;

        protected enum CharacterCase
        {
            UpperCase,
            LowerCase
        }

        public enum KeyType
        {
            CHAR,
            BACKSPACE,
            SPACE,
            ENTER,
            OUTPUT,
            LEFT,
            RIGHT,
            DELETE,
            LEFTARROW,
            RIGHTARROW,
            ESC
        }

        public int MaxStringLength
        {
            get
            {
                return maxStringLength;
            }
            set
            {
                // Also pushes the limit to the view, which must already be set because it is
                // called unconditionally.
                maxStringLength = value;
                Debug.LogFormat("[MultiLanguageKeyboardBaseController]: Set max string length to {0}", value);
                keyboardMenuView.SetMaxTextLen(maxStringLength);
            }
        }

        protected bool isDirty = false;
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                // The callback fires only on a real change. For example, setting true twice
                // notifies once.
                if (isDirty == value)
                {
                    return;
                }
                isDirty = value;
                inputDirtyCallback?.Invoke(isDirty);
            }
        }

        /// <summary>
        /// Read by OnEnterKeyPressed, which clears the text after sending it as OUTPUT when this is
        /// true.
        /// </summary>
        protected bool autoClearInput = false;
        public bool AutoClearInput
        {
            get
            {
                return autoClearInput;
            }
            set
            {
                autoClearInput = value;
            }
        }

        [SerializeField]
        protected string currentInputString;
        public string CurrentInputString {
            get
            {
                return currentInputString;
            }
            set
            {
                currentInputString = value;
                // The empty callback receives true for both null and "".
                if (string.IsNullOrEmpty(value) || 0 == string.Compare(currentInputString, ""))
                {
                    currentInputEmptyCallback?.Invoke(true);
                }
                else
                {
                    currentInputEmptyCallback?.Invoke(false);
                }

                if (keyboardMenuView)
                {
                    keyboardMenuView.SetCurrentText(currentInputString);
                    // Moves the cursor to the end of the new text, so "abc" puts it at 3. This
                    // happens only when a view exists.
                    cursorIndex = (uint)currentInputString.Length;
                    keyboardMenuView.SetCursorPosition(cursorIndex);
                }
            }
        }

        /// <summary>
        /// Each of these setters replaces the previous callback, so there is one listener per kind.
        /// </summary>
        public void SetCurrentInputEmptyCallback(Action<bool> currentInputEmptyCallback)
        {
            this.currentInputEmptyCallback = currentInputEmptyCallback;
        }

        public void SetInputDirtyCallback(Action<bool> inputDirtyCallback)
        {
            this.inputDirtyCallback = inputDirtyCallback;
        }

        public void SetInputStringChangedCallback(Action<string> inputStringChangedCallback)
        {
            this.inputStringChangedCallback = inputStringChangedCallback;
        }

        public void SetKeyPressCallback(Action<KeyType, string> keyPressCallback)
        {
            this.keyPressCallback = keyPressCallback;
        }

        protected override void SetMenuView(MenuView view)
        {
            // The view is cast with as, so a view of any other type leaves keyboardMenuView null.
            keyboardMenuView = view as MultiLanguageKeyboardBaseView;
        }

        protected override void CreateMenuModel()
        {
        }

        protected MultiLanguageKeyboardBaseView keyboardMenuView;
        /// <summary>
        /// Applied to characters as OnKeyEnter adds them. Text already typed keeps its case.
        /// </summary>
        protected CharacterCase currentCharacterCase = CharacterCase.LowerCase;

        /// <summary>
        /// The insertion point in currentInputString, where 0 means before the first character. The
        /// view keeps its own copy, clamped to the text length.
        /// </summary>
        protected uint cursorIndex = 0;

        // delegates
        protected Action<string> inputStringChangedCallback;
        protected Action<KeyType, string> keyPressCallback;
        protected Action<bool> inputDirtyCallback;
        protected Action<bool> currentInputEmptyCallback;

        protected void AddText(ref string targetString, uint cursorIndex, string addString)
        {
            // For example, "helo" with cursor 3 and "l" becomes "hel" + "l" + "o", which is
            // "hello".
            if (cursorIndex == 0)
            {
                targetString = addString + targetString;
            }
            else
            {
                targetString = targetString.Substring(0, (int)cursorIndex) + addString
                    + targetString.Substring((int)cursorIndex);
            }
        }

        protected int RemoveText(ref string targetString, uint cursorIndex)
        {
            // Removes the character before the cursor and returns how many were removed. For
            // example, "hello" with cursor 5 becomes "hell" and returns 1, while cursor 0 leaves
            // the string alone and returns 0.
            if (cursorIndex > 0)
            {
                targetString = targetString.Substring(0, (int)cursorIndex - 1)
                    + targetString.Substring((int)cursorIndex);
                return 1;
            }
            return 0;
        }

        protected void SetCurrentTextVisible(bool visible)
        {
            keyboardMenuView.SetCurrentTextVisible(visible);
        }

        public void SetEnterKeyEnabled(bool enabled)
        {
            keyboardMenuView.SetEnterKeyEnabled(enabled);
        }

        public void SetLeftRightArrowKeyEnabled(bool enabled)
        {
            keyboardMenuView.SetLeftRightArrowEnabled(enabled);
        }

        public void OnESCKeyPressed()
        {
            keyPressCallback.Invoke(KeyType.ESC, "ESC");
        }

        public bool GetEnterKeyEnabled()
        {
            return keyboardMenuView.GetEnterKeyEnabled();
        }

        public virtual void OnKeyEnter(string character)
        {
            // The typing event is raised even when the text is already full and the key is
            // ignored.
            EventBus.TriggerEvent(new TypingEvent());
            if (currentInputString.Length >= maxStringLength)
            {
                return;
            }

            string addStr = character;
            // Cuts the input to the room that is left. For example, with max 10, length 8 and
            // "abc", Remove(2, 1) leaves "ab".
            if (currentInputString.Length + character.Length > maxStringLength)
            {
                addStr = addStr.Remove(maxStringLength - currentInputString.Length, character.Length - (maxStringLength - currentInputString.Length));
            }

            string targetStr = "";
            switch (currentCharacterCase)
            {
                case CharacterCase.UpperCase:
                    targetStr = addStr.ToUpper();
                    AddText(ref currentInputString, cursorIndex, targetStr);
                    break;
                case CharacterCase.LowerCase:
                    targetStr = addStr.ToLower();
                    AddText(ref currentInputString, cursorIndex, targetStr);
                    break;
            }
            keyboardMenuView.SetCurrentText(currentInputString);
            // Advances by the length of the inserted text, which is 2 in the example above.
            cursorIndex += (uint)addStr.Length;
            keyboardMenuView.SetCursorPosition(cursorIndex);

            if (null != inputStringChangedCallback)
            {
                inputStringChangedCallback.Invoke(currentInputString);
            }
            currentInputEmptyCallback?.Invoke(false);
            IsDirty = true;

            if (null != keyPressCallback)
            {
                // Listeners get the case-converted text, not the raw key.
                keyPressCallback.Invoke(KeyType.CHAR, targetStr);
            }
        }

        public virtual void SetInputStringAndCursorIndex(string text, uint cursorIndex)
        {
            // The controller keeps the given index only when a view exists and does not clamp it,
            // while the view clamps its own copy.
            currentInputString = text;
            currentInputEmptyCallback?.Invoke(currentInputString.Length == 0);
            if (keyboardMenuView)
            {
                this.cursorIndex = cursorIndex;
                keyboardMenuView.SetCurrentText(text);
                keyboardMenuView.SetCursorPosition(cursorIndex);
            }
        }

        public virtual void OnSwitchVOTBtnClicked()
        {
        }

        public virtual void OnSpaceEnter()
        {
            EventBus.TriggerEvent(new TypingEvent());
            // Only full length blocks a space, so one space always fits while the length is below
            // the limit.
            if (currentInputString.Length >= maxStringLength)
            {
                return;
            }

            AddText(ref currentInputString, cursorIndex, " ");
            keyboardMenuView.SetCurrentText(currentInputString);
            cursorIndex++;
            keyboardMenuView.SetCursorPosition(cursorIndex);

            if (null != inputStringChangedCallback)
            {
                inputStringChangedCallback.Invoke(currentInputString);
            }
            currentInputEmptyCallback?.Invoke(false);

            IsDirty = true;

            if (null != keyPressCallback)
            {
                keyPressCallback.Invoke(KeyType.SPACE, " ");
            }
        }

        protected void OnUpperLowerSwitchEnter()
        {
            EventBus.TriggerEvent(new TypingEvent());
            switch (currentCharacterCase)
            {
                case CharacterCase.UpperCase:
                    currentCharacterCase = CharacterCase.LowerCase;
                    keyboardMenuView.SwitchToLowerCase();
                    break;
                case CharacterCase.LowerCase:
                    currentCharacterCase = CharacterCase.UpperCase;
                    keyboardMenuView.SwitchToUpperCase();
                    break;
            }
        }

        public void SwitchToLowerCase()
        {
            currentCharacterCase = CharacterCase.LowerCase;
            keyboardMenuView.SwitchToLowerCase();
        }

        public void SwitchToUpperCase()
        {
            currentCharacterCase = CharacterCase.UpperCase;
            keyboardMenuView.SwitchToUpperCase();
        }

        public virtual void OnBackEnter()
        {
            EventBus.TriggerEvent(new TypingEvent());
            // On empty text the key reports DELETE instead and nothing changes.
            if (currentInputString.Length == 0)
            {
                if(null!= keyPressCallback) keyPressCallback.Invoke(KeyType.DELETE, "Del");
                return;
            }

            // BACKSPACE is reported before removal. With the cursor at 0, nothing is removed, but
            // the callbacks still fire and IsDirty is still set.
            if (null != keyPressCallback) keyPressCallback.Invoke(KeyType.BACKSPACE, "");

            int removeCount = RemoveText(ref currentInputString, cursorIndex);

            keyboardMenuView.SetCurrentText(currentInputString);
            cursorIndex -= (uint)removeCount;
            keyboardMenuView.SetCursorPosition(cursorIndex);

            if (null != inputStringChangedCallback)
            {
                inputStringChangedCallback.Invoke(currentInputString);
            }
            currentInputEmptyCallback?.Invoke(currentInputString.Length == 0);

            IsDirty = true;
        }

        public virtual void OnEnterKeyPressed()
        {
            EventBus.TriggerEvent(new TypingEvent());
            // Empty text sends an ENTER newline. Otherwise the whole text is sent as OUTPUT.
            if (currentInputString.Length == 0)
            {
                if (null != keyPressCallback) keyPressCallback.Invoke(KeyType.ENTER, "\n");
            }
            else
            {
                if (null != keyPressCallback) keyPressCallback.Invoke(KeyType.OUTPUT, currentInputString);

                if (autoClearInput)
                {
                    ClearInputString();
                }
            }
            // This runs after any auto clear, whose own IsDirty = true is overridden, so Enter
            // always leaves the input clean.
            IsDirty = false;
        }

        public virtual void OnMoveCursorPreviousPressed()
        {
            // Pressing left at the start reports LEFTARROW instead of moving. The index never goes
            // below 0.
            if (cursorIndex == 0)
            {
                EventBus.TriggerEvent(new TypingEvent());
                if (null != keyPressCallback) keyPressCallback.Invoke(KeyType.LEFTARROW, "<-");
            }

            if (cursorIndex > 0) cursorIndex--;
            cursorIndex = (uint)Mathf.Max(cursorIndex, 0);
            keyboardMenuView.SetCursorPosition(cursorIndex);
        }

        public virtual void OnMoveCursorNextPressed()
        {
            cursorIndex++;
            // Clamped to the text length, so the index stays 0 only when the text is empty. That
            // case reports RIGHTARROW instead of updating the view.
            cursorIndex = (uint)Mathf.Min(cursorIndex, currentInputString.Length);
            if (cursorIndex == 0)
            {
                EventBus.TriggerEvent(new TypingEvent());
                if (null != keyPressCallback) keyPressCallback.Invoke(KeyType.RIGHTARROW, "->");
            }
            else
            {
                keyboardMenuView.SetCursorPosition(cursorIndex);
            }
        }

        public void SetKeyboardEnterPressed(bool forcePressed)
        {
            keyboardMenuView.SetKeyboardEnterPressed(forcePressed);
        }

        public void SetWhiteSpaceButtonEnabled(bool enabled)
        {
            keyboardMenuView.SetWhiteSpaceBtnEnabled(enabled);
        }

        public bool IsWhiteSpaceButtonEnabled()
        {
            return keyboardMenuView.IsWhiteSpaceBtnEnabled();
        }

        public void SetPrivate(bool value)
        {
            keyboardMenuView.SetPrivate(value);
        }

        public bool GetIsPrivate()
        {
            return keyboardMenuView.IsPrivate();
        }

        public bool IsShowPrivateText()
        {
            return keyboardMenuView.IsShowPrivateText();
        }

        public void SetIsShowPrivateText(bool value)
        {
            keyboardMenuView.SetIsShowPrivateText(value);
        }

        public void UpdatePrivateTextVisible(string text)
        {
            keyboardMenuView.UpdatePrivateTextVisible(text);
        }

        /// <summary>
        /// Reads the view's clamped copy, not cursorIndex.
        /// </summary>
        public uint GetCursorPosition()
        {
            return keyboardMenuView.GetCursorPosition();
        }

        public void SetCursorPosition(uint cursorIndex)
        {
            // Moves only the view's cursor. cursorIndex, which edits use, is left unchanged.
            keyboardMenuView.SetCursorPosition(cursorIndex);
        }

        public virtual void ClearInputString()
        {
            // The property setter fires the empty callback with true and moves both cursors to 0.
            CurrentInputString = string.Empty;
            if (null != inputStringChangedCallback)
            {
                inputStringChangedCallback.Invoke(string.Empty);
            }
            IsDirty = true;
        }

        public string GetCurrentText()
        {
            return CurrentInputString;
        }

        protected void Reset()
        {
            CurrentInputString = string.Empty;
            // Writes the field, not IsDirty, so no dirty callback fires on reset.
            isDirty = false;
            keyboardMenuView.SetKeyboardEnterPressed(false);
            keyboardMenuView.SetPrivate(false);
            keyboardMenuView.SetIsShowPrivateText(false);
            keyboardMenuView.SetEnterKeyEnabled(true);
            currentCharacterCase = CharacterCase.LowerCase;
            keyboardMenuView.SwitchToLowerCase();
            keyboardMenuView.SetWhiteSpaceBtnEnabled(true);
        }

        protected virtual void OnEnable()
        {
            Reset();
        }

        protected virtual void OnDisable()
        {
        }
    }
}
