/*
 * Holds the keyboard's display state and renders the typed text into a TextMeshPro field.
 * SetCurrentText, SetCurrentTextVisible, SetPrivate and SetIsShowPrivateText each store their
 * value and then redraw through UpdatePrivateTextVisible, so the shown text always follows the
 * latest visibility and privacy settings. The cursor position is stored clamped to the stored
 * text. The other flags are stored and, where a getter exists, read back by the controller.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The keyboard's view: the typed text (masked in private mode), the cursor, the letter case of the keys and
    /// the state of the enter, arrow and space keys.
    /// </summary>
    public class MultiLanguageKeyboardBaseView : MenuView
    {
        private const char privateCharacter = '*';

        [SerializeField]
        private TMP_Text currentText;

        [SerializeField]
        private InteractionMenu.InteractButton whiteSpaceBtn;

        /// <summary>
        /// The unmasked text, the source for every redraw and the bound for the cursor.
        /// </summary>
        private string text = string.Empty;
        private int maxTextLen = 10;
        private uint cursorPosition = 0;
        private bool isCurrentTextVisible = true;
        private bool isUpperCase = false;
        private bool isEnterKeyEnabled = true;
        private bool isEnterPressed = false;
        private bool isLeftRightArrowEnabled = true;
        private bool isWhiteSpaceBtnEnabled = true;
        private bool isPrivate = false;
        private bool isShowPrivateText = false;

        public void SetMaxTextLen(int length)
        {
            maxTextLen = length;
        }

        public void SetCurrentText(string value)
        {
            // Null becomes empty, so text.Length in SetCursorPosition and the redraws always has a
            // string to measure.
            text = value ?? string.Empty;
            UpdatePrivateTextVisible(text);
        }

        public void SetCurrentTextVisible(bool visible)
        {
            isCurrentTextVisible = visible;
            UpdatePrivateTextVisible(text);
        }

        public void SetCursorPosition(uint position)
        {
            // Clamps to the text length. For example, position 15 on "abc" gives 3.
            cursorPosition = (uint)Mathf.Min((int)position, text.Length);
        }

        public uint GetCursorPosition()
        {
            return cursorPosition;
        }

        public void SetEnterKeyEnabled(bool enabled)
        {
            isEnterKeyEnabled = enabled;
        }

        public bool GetEnterKeyEnabled()
        {
            return isEnterKeyEnabled;
        }

        public void SetKeyboardEnterPressed(bool pressed)
        {
            isEnterPressed = pressed;
        }

        public void SetLeftRightArrowEnabled(bool enabled)
        {
            isLeftRightArrowEnabled = enabled;
        }

        public void SwitchToLowerCase()
        {
            isUpperCase = false;
        }

        public void SwitchToUpperCase()
        {
            isUpperCase = true;
        }

        public void SetWhiteSpaceBtnEnabled(bool enabled)
        {
            isWhiteSpaceBtnEnabled = enabled;
            // Keeps the stored flag and the button's own enabled state in step.
            whiteSpaceBtn.SetBtnEnable(enabled);
        }

        public bool IsWhiteSpaceBtnEnabled()
        {
            return isWhiteSpaceBtnEnabled;
        }

        public void SetPrivate(bool value)
        {
            isPrivate = value;
            UpdatePrivateTextVisible(text);
        }

        public bool IsPrivate()
        {
            return isPrivate;
        }

        public void SetIsShowPrivateText(bool value)
        {
            isShowPrivateText = value;
            UpdatePrivateTextVisible(text);
        }

        public bool IsShowPrivateText()
        {
            return isShowPrivateText;
        }

        /// <summary>
        /// Shows the text, as '*' in private mode unless the private text is shown.
        /// </summary>
        public void UpdatePrivateTextVisible(string value)
        {
            // Renders the given value without storing it, so the next change to the text or a mode
            // redraws from the stored text.
            if (currentText == null)
            {
                return;
            }

            // Hiding wins over private mode: hidden text shows nothing at all.
            if (!isCurrentTextVisible)
            {
                currentText.text = string.Empty;
            }
            else if (isPrivate && !isShowPrivateText)
            {
                // One mask character per character, so "abc" shows "***".
                currentText.text = new string(privateCharacter, value.Length);
            }
            else
            {
                currentText.text = value;
            }
        }
    }
}
