/*
 * Flag bits, so TW | CN gives 6 for both keyboards; no value names 0.
 */
using System;

namespace LanneVo
{
    /// <summary>
    /// Keyboard languages as flags of the user's keyboard language setting (the same bits as VRMeeting.KeyboardLanguageType):
    /// TW the Zhuyin keyboard, CN the Pinyin one.
    /// </summary>
    [Flags]
    public enum KeyboardLanguage
    {
        TW = 2,
        CN = 4,
    }
}
