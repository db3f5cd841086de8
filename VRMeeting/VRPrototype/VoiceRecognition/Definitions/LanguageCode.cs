/*
 * Recognition languages. The handler turns a name such as ja_JP into "ja-JP" for the recognizer.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    /// <summary>
    /// Languages speech is recognized in (names follow the recognizers' language_REGION codes).
    /// </summary>
    public enum LanguageCode
    {
        en_US,
        en_GB,
        zh_TW,
        zh_CN,
        ja_JP,
        ko_KR,
        de_DE,
        fr_FR,
        es_ES,
        it_IT,
        ru_RU,
    }
}
