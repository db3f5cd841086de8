/*
 * Stop request in two forms: a bare stop, or one that also asks for an end recognition and
 * supplies callbacks for its result and processing status.
 */
using System;
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;

namespace VRMeeting.Events.SpeechToText
{
    public class LocalStopSpeechToTextEvent
    {
        public readonly bool enableEndRecognition;
        public readonly Action<SpeechToTextRecognizeResult> endResultCallback;
        public readonly Action<SpeechToTextHandlerProcessingResponse> endProcessingStatusCallback;

        /// <summary>
        /// Bare stop: the flag is false and both callbacks stay null.
        /// </summary>
        public LocalStopSpeechToTextEvent()
        {
            enableEndRecognition = false;
        }

        /// <summary>
        /// Sets the flag true even if either callback passed is null.
        /// </summary>
        public LocalStopSpeechToTextEvent(Action<SpeechToTextRecognizeResult> endResult, Action<SpeechToTextHandlerProcessingResponse> endProcessingStatus)
        {
            enableEndRecognition = true;
            endResultCallback = endResult;
            endProcessingStatusCallback = endProcessingStatus;
        }
    }
}
