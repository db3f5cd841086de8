/*
 * Read-only payload carrying the LanguageCode to switch speech-to-text to; unlike the start event,
 * no default language is supplied.
 */
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;

namespace VRMeeting.Events.SpeechToText
{
    public class LocalSpeechToTextSetLanguageEvent 
    {
        public readonly LanguageCode languageCode;

        public LocalSpeechToTextSetLanguageEvent(LanguageCode languageCode)
        {
            this.languageCode = languageCode;
        }
    }
}
