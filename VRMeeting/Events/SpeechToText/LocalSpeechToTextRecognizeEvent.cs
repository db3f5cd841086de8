/*
 * Wraps one SpeechToTextRecognizeResult as an event payload, set once by the constructor and never
 * reassigned afterwards.
 */
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;

namespace VRMeeting.Events.SpeechToText
{
    public class LocalSpeechToTextRecognizeEvent
    {
        public readonly SpeechToTextRecognizeResult result;

        public LocalSpeechToTextRecognizeEvent(SpeechToTextRecognizeResult result)
        {
            this.result = result;
        }
    }
}
