/*
 * Maps the stored keyboard-language bit field to the KeyboardController language to show.
 */
namespace VRMeeting.Menu
{
    public static class NORVATECSettingsUtils
    {
        /// <summary>
        /// The user's keyboard language besides English (the Chinese keyboard kept in the user's settings), EN when none.
        /// </summary>
        public static KeyboardController.KeyboardLanguageType GetKeyboardLanguage()
        {
            int languages = PDSSettingsUtils.GetKeyboardLanguage();
            // Each language is a bit. With both Chinese bits set, Zhuyin wins because it is tested
            // first; with neither set, the result is EN.
            if ((languages & (int)KeyboardLanguageType.ChineseZhuyin) > 0)
            {
                return KeyboardController.KeyboardLanguageType.Zhuyin;
            }
            if ((languages & (int)KeyboardLanguageType.ChinesePinyin) > 0)
            {
                return KeyboardController.KeyboardLanguageType.Pinyin;
            }
            return KeyboardController.KeyboardLanguageType.EN;
        }
    }
}
