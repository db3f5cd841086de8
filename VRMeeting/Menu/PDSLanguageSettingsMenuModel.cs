/*
 * Exposes language settings for the menu. Interface and sticky-note language codes go to
 * PDSSettingsUtils on every get and set. Keyboard languages are stored together as one bit set.
 * The Zhuyin and Pinyin properties each test, add or remove only their own flag, so changing one
 * leaves the other as it was.
 */
using CommonComponent; 
using UnityEngine;
using VRMeeting.SavedData;

namespace VRMeeting.Menu
{
    public class PDSLanguageSettingsMenuModel
    {
        /// <summary>
        /// The code is passed through unchecked, and each set is saved at once.
        /// </summary>
        public string LanguageCode
        {
            get
            {
                return PDSSettingsUtils.GetLanguage();
            }
            set
            {
                PDSSettingsUtils.SaveLanguage(value, true);
            }
        }

        public string StickyNoteLanguageCode
        {
            get
            {
                return PDSSettingsUtils.GetStickyLanguage();
            }
            set
            {
                PDSSettingsUtils.SaveStickyLanguage(value, true);
            }
        }

        public PDSLanguageSettingsMenuModel()
        {
        }

        ~PDSLanguageSettingsMenuModel()
        {
        }

        public bool KeyboardZhuyinEnabled
        {
            get
            {
                // The stored value is a mask. With both Chinese flags set, this getter and the
                // Pinyin getter both return true.
                var languages = PDSSettingsUtils.GetKeyboardLanguage();
                if ((languages & (int)KeyboardLanguageType.ChineseZhuyin) > 0)
                {
                    return true;
                }

                return false;
            }
            set
            {
                // Only the Zhuyin flag is changed; every other keyboard language in the mask is
                // kept.
                if (value)
                {
                    PDSSettingsUtils.AddKeyboardLanguage(KeyboardLanguageType.ChineseZhuyin, true);
                }
                else
                {
                    PDSSettingsUtils.RemoveKeyboardLanguage(KeyboardLanguageType.ChineseZhuyin, true);
                }
            }
        }

        public bool KeyboardPinyinEnabled
        {
            get
            {
                // The same mask test as for Zhuyin, applied to the Pinyin flag.
                var languages = PDSSettingsUtils.GetKeyboardLanguage();
                if ((languages & (int)KeyboardLanguageType.ChinesePinyin) > 0)
                {
                    return true;
                }

                return false;
            }
            set
            {
                if (value)
                {
                    PDSSettingsUtils.AddKeyboardLanguage(KeyboardLanguageType.ChinesePinyin, true);
                }
                else
                {
                    PDSSettingsUtils.RemoveKeyboardLanguage(KeyboardLanguageType.ChinesePinyin, true);
                }
            }
        }
    }
}
