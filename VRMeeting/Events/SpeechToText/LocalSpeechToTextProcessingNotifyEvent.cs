/*
 * Wraps a single SpeechToTextHandlerProcessingResponse as an event payload; the readonly field
 * cannot be reassigned once the constructor sets it.
 */
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;

namespace VRMeeting.Events.SpeechToText
{
    public class LocalSpeechToTextProcessingNotifyEvent
    {
        public readonly SpeechToTextHandlerProcessingResponse response;

        public LocalSpeechToTextProcessingNotifyEvent(SpeechToTextHandlerProcessingResponse response)
        {
            this.response = response;
        }
    }
}
