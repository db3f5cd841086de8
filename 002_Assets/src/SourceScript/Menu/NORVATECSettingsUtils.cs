using CommonComponent;

namespace VRMeeting.Menu
{
    public static class NORVATECSettingsUtils
    {
        /// <summary>
        /// The keyboard layout the user types with (the language chosen on the app's keyboard).
        /// </summary>
        public static KeyboardController.KeyboardLanguageType GetKeyboardLanguage()
        {
            switch (ManagerComponent<MultiLanguageKeyboardManager>.Instance.GetKeyboardLanguage())
            {
                case KeyboardLanguageType.ChineseZhuyin:
                    return KeyboardController.KeyboardLanguageType.Zhuyin;
                case KeyboardLanguageType.ChinesePinyin:
                    return KeyboardController.KeyboardLanguageType.Pinyin;
                default:
                    return KeyboardController.KeyboardLanguageType.EN;
            }
        }
    }
}
