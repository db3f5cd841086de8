/*
 * Read-only payload carrying the LanguageCode used when starting speech-to-text.
 */
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Telemetry;
using VRPrototype.VoiceRecognition.Definitions;

namespace VRMeeting.Events.SpeechToText
{
    public class LocalStartSpeechToTextEvent
    {
        public readonly LanguageCode languageCode;

        /// <summary>
        /// Calling with no argument yields LanguageCode.en_US.
        /// </summary>
        public LocalStartSpeechToTextEvent(LanguageCode languageCode = LanguageCode.en_US)
        {
            this.languageCode = languageCode;
        }
    }
}
