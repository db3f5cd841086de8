/*
 * Keyboard language messages: selecting a target language keyboard, picking a related character
 * string, and switching language while carrying the current input state along.
 */
using VRMeeting.Menu;

namespace VRMeeting.Events.MultiLanguageKeyboard
{
    public class KeyboardLanguageSelectEvent
    {
        public readonly KeyboardLanguageType targetLanguageKeyboard;

        public KeyboardLanguageSelectEvent(KeyboardLanguageType targetLanguageKeyboard)
        {
            this.targetLanguageKeyboard = targetLanguageKeyboard;
        }
    }

    public class OnRelatedCharacterSelectedEvent
    {
        public readonly string selectCharacter;

        public OnRelatedCharacterSelectedEvent(string selectCharacter)
        {
            this.selectCharacter = selectCharacter;
        }
    }

    public class SwitchKeyboardLanguageEvent
    {
        public readonly KeyboardLanguageType currentUsedKeyboard;
        public readonly KeyboardLanguageType targetLanguageKeyboard;
        /// <summary>
        /// cursorIndex is unsigned, so it cannot hold a negative position; zero is the lowest value
        /// it can take.
        /// </summary>
        public readonly uint cursorIndex;
        public readonly bool isPrivate;
        public readonly bool isInputDirty;
        public readonly bool isShowPrivateText;
        public readonly bool isWhiteSpaceButtonEnabled;


        /// <summary>
        /// Arguments are positional, with four bool flags in a row: isPrivate, isInputDirty,
        /// isShowPrivateText and isWhiteSpaceButtonEnabled. Swapped flags still compile, so keep
        /// this order at every call site.
        /// </summary>
        public SwitchKeyboardLanguageEvent(KeyboardLanguageType currentUsedKeyboard, KeyboardLanguageType targetLanguageKeyboard, uint cursorIndex, bool isPrivate, bool isInputDirty, bool isShowPrivateText, bool isWhiteSpaceButtonEnabled)
        {
            this.currentUsedKeyboard = currentUsedKeyboard;
            this.targetLanguageKeyboard = targetLanguageKeyboard;
            this.cursorIndex = cursorIndex;
            this.isPrivate = isPrivate;
            this.isInputDirty = isInputDirty;
            this.isShowPrivateText = isShowPrivateText;
            this.isWhiteSpaceButtonEnabled = isWhiteSpaceButtonEnabled;
        }
    }
}
