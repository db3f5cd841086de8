/*
 * A handler that never starts: OnStartHandler logs which service is missing and returns false,
 * keyword recognition is reported as unsupported, and stopping does nothing.
 */
using System;
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;

namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// The handler of a recognition service this build has no client for (IBM Watson, Windows dictation): it never
    /// starts, so its recognizer reports the handler stopped.
    /// </summary>
    public class UnavailableSpeechToTextHandler : SpeechToTextHandler
    {
        public string ServiceName { get; set; }

        public override bool IsSupportKeywordRecognize()
        {
            return false;
        }

        protected override bool OnStartHandler()
        {
            // A null ServiceName concatenates as empty, which leaves only a gap in the message.
            Debug.LogError("[UnavailableSpeechToTextHandler] No " + ServiceName + " recognition in this build");
            return false;
        }

        /// <summary>
        /// Neither callback is invoked here, so nothing is reported back on stop.
        /// </summary>
        protected override void OnStopHandler(Action<SpeechToTextRecognizeResult> endResultCallback, Action<SpeechToTextHandlerProcessingResponse> endProcessingCallback)
        {
        }
    }
}
