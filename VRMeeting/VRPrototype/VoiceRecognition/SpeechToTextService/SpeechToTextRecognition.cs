/*
 * Wraps one handler for the app. It keeps the language and a list of unique keywords, and it
 * passes listener registrations straight to the handler's delegates. StartRecognizing gives the
 * handler the current language and keyword list. isEnable records whether recognition should be
 * on. It is cleared on an explicit stop and on any stop the handler reports, including a failed
 * start.
 */
using System;
using System.Collections.Generic;
using VRPrototype.VoiceRecognition.Definitions;

namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// One recognizer the app talks to: language, keywords and listeners, started and stopped on its handler.
    /// </summary>
    public class SpeechToTextRecognition
    {
        private readonly SpeechToTextHandler recognitionHandler;
        private readonly List<string> keywords = new List<string>();
        private LanguageCode language = LanguageCode.en_US;
        private bool isEnable = false;

        public SpeechToTextRecognition(SpeechToTextHandler handler)
        {
            recognitionHandler = handler;
            // Subscribed for this object's lifetime, so a handler stopping on its own also clears
            // isEnable here.
            recognitionHandler.stoppedCallback += OnHandlerStopped;
        }

        public SpeechToTextHandler RecognitionHandler
        {
            get { return recognitionHandler; }
        }

        public bool IsEnable()
        {
            return isEnable;
        }

        public bool IsHandlerRunning()
        {
            return recognitionHandler.IsRunning();
        }

        public void StartRecognizing()
        {
            // Set from the handler's answer. A handler already running returns true but keeps its
            // earlier language and keywords.
            isEnable = recognitionHandler.StartHandler(language, keywords);
        }

        public void StopRecognizing()
        {
            StopRecognizing(null, null);
        }

        public void StopRecognizing(Action<SpeechToTextRecognizeResult> endResultCallback, Action<SpeechToTextHandlerProcessingResponse> endProcessingCallback)
        {
            // Cleared before stopping, so the flag is false even when the handler was not running.
            isEnable = false;
            recognitionHandler.StopHandler(endResultCallback, endProcessingCallback);
        }

        public void SetLanguage(LanguageCode languageCode)
        {
            language = languageCode;
        }

        public LanguageCode GetCurrentLanguage()
        {
            return language;
        }

        public bool IsSupportKeywordRecognize()
        {
            return recognitionHandler.IsSupportKeywordRecognize();
        }

        public void AddKeyword(string keyword)
        {
            // Duplicates are skipped. The handler holds this same list, so a keyword added while
            // running is matched from the next utterance on.
            if (!keywords.Contains(keyword))
            {
                keywords.Add(keyword);
            }
        }

        public void RegisterCallback(Action<SpeechToTextRecognizeResult> callback)
        {
            // Adds to the handler's delegate chain. Registering the same callback twice makes it
            // run twice per result.
            recognitionHandler.resultCallback += callback;
        }

        public void UnRegisterCallback(Action<SpeechToTextRecognizeResult> callback)
        {
            recognitionHandler.resultCallback -= callback;
        }

        public void RegisterHandlerStoppedCallback(Action<SpeechToTextHandlerStopResponse> callback)
        {
            recognitionHandler.stoppedCallback += callback;
        }

        public void UnregisterHandlerStoppedCallback(Action<SpeechToTextHandlerStopResponse> callback)
        {
            recognitionHandler.stoppedCallback -= callback;
        }

        public void RegisterHandlerProcessingNotifyCallback(Action<SpeechToTextHandlerProcessingResponse> callback)
        {
            recognitionHandler.processingCallback += callback;
        }

        public void UntegisterHandlerProcessingNotifyCallback(Action<SpeechToTextHandlerProcessingResponse> callback)
        {
            recognitionHandler.processingCallback -= callback;
        }

        private void OnHandlerStopped(SpeechToTextHandlerStopResponse response)
        {
            // Runs for every handler stop, including a failed start reported as
            // MicrophoneUnavailable.
            isEnable = false;
        }
    }
}
