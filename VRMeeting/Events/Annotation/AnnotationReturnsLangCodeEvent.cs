/*
 * Event carrying one LanguageCode, read-only once built, as the reply to
 * PDSAnnotationOptionMenuRetrieveLangCodeEvent.
 */
using VRPrototype.VoiceRecognition.Definitions;

namespace VRMeeting.Events.Annotation
{
    /// <summary>
    /// The speech-to-text language of sticky notes.
    /// </summary>
    public class AnnotationReturnsLangCodeEvent
    {
        public readonly LanguageCode langCode;

        public AnnotationReturnsLangCodeEvent(LanguageCode langCode)
        {
            this.langCode = langCode;
        }
    }
}
