/*
 * Defines only the set of keyboard layouts, EN, Zhuyin and Pinyin, with no behaviour.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The keyboard's buttons side: which keyboard layout is in use.
    /// </summary>
    public class KeyboardController : MonoBehaviour
    {
        public enum KeyboardLanguageType
        {
            EN,
            Zhuyin,
            Pinyin,
        }
    }
}
