/*
 * The values are powers of two, so languages combine with bitwise OR. For example, ENG |
 * ChinesePinyin is 5.
 */
using System;

namespace VRMeeting
{
    /// <summary>
    /// Languages of the virtual keyboard; the user's keyboard languages are kept as a set of these flags.
    /// </summary>
    [Flags]
    public enum KeyboardLanguageType
    {
        ENG = 1,
        ChineseZhuyin = 2,
        ChinesePinyin = 4,
    }
}
