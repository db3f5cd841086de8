/*
 * Base class for a recognition service's handler. It holds the running flag, the language, the
 * keyword list and three listener delegates: results, progress and stop. StartHandler and
 * StopHandler guard against repeated calls and call the subclass's OnStartHandler and
 * OnStopHandler. Subclasses use FindKeywords and NotifyProcessing while recognizing. Every stop,
 * including a failed start, is reported through stoppedCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;

namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// Turns the microphone's speech into text with one recognition service; tells results, progress and stop.
    /// </summary>
    public abstract class SpeechToTextHandler : MonoBehaviour
    {
        private bool isRunning = false;

        protected LanguageCode language = LanguageCode.en_US;
        protected List<string> keywords = new List<string>();

        public Action<SpeechToTextRecognizeResult> resultCallback;
        public Action<SpeechToTextHandlerProcessingResponse> processingCallback;
        public Action<SpeechToTextHandlerStopResponse> stoppedCallback;

        public bool IsRunning()
        {
            return isRunning;
        }

        public abstract bool IsSupportKeywordRecognize();

        public bool StartHandler(LanguageCode languageCode, List<string> recognitionKeywords)
        {
            // A second start while running returns true without applying the new language or
            // keywords.
            if (isRunning)
            {
                return true;
            }

            language = languageCode;
            // The caller's list is held by reference, so keywords added to it later are also
            // matched.
            keywords = recognitionKeywords;
            isRunning = OnStartHandler();
            if (!isRunning)
            {
                // A failed start is reported as a stop, so listeners such as
                // SpeechToTextRecognition clear their enabled state.
                NotifyStopped(SpeechToTextHandlerStopReason.MicrophoneUnavailable, "handler can not start");
            }
            return isRunning;
        }

        /// <summary>
        /// Stop; what is still heard is recognized and told to the end callbacks (or the usual ones when null).
        /// </summary>
        public void StopHandler(Action<SpeechToTextRecognizeResult> endResultCallback, Action<SpeechToTextHandlerProcessingResponse> endProcessingCallback)
        {
            if (!isRunning)
            {
                return;
            }

            // Cleared before OnStopHandler, so the subclass's per-frame work stops and a nested
            // stop call returns early.
            isRunning = false;
            // A null end callback falls back to the usual listener, so leftover speech is still
            // delivered.
            OnStopHandler(endResultCallback ?? resultCallback, endProcessingCallback ?? processingCallback);
            NotifyStopped(SpeechToTextHandlerStopReason.Stopped, "stopped");
        }

        protected abstract bool OnStartHandler();

        protected abstract void OnStopHandler(Action<SpeechToTextRecognizeResult> endResultCallback, Action<SpeechToTextHandlerProcessingResponse> endProcessingCallback);

        protected SpeechToTextKeyword[] FindKeywords(string text, float confidence)
        {
            List<SpeechToTextKeyword> found = new List<SpeechToTextKeyword>();
            foreach (string keyword in keywords)
            {
                // A case-insensitive substring match: "Open the Door" with keywords "door" and
                // "open" gives both. Empty text gives none, and each keyword is reported at most
                // once.
                if (!string.IsNullOrEmpty(text) && text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    found.Add(new SpeechToTextKeyword(keyword, confidence));
                }
            }
            return found.ToArray();
        }

        protected void NotifyProcessing(Action<SpeechToTextHandlerProcessingResponse> callback, SpeechToTextHandlerProcessingStatus status)
        {
            if (callback != null)
            {
                callback(new SpeechToTextHandlerProcessingResponse(status));
            }
        }

        private void NotifyStopped(SpeechToTextHandlerStopReason reason, string message)
        {
            if (stoppedCallback != null)
            {
                stoppedCallback(new SpeechToTextHandlerStopResponse(reason, message));
            }
        }
    }
}
