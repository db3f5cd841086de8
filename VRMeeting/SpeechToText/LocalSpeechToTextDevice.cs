/*
 * Ties the app's speech-to-text events to the shared default recognizer. The start events register
 * a result callback and a progress callback and then start the recognizer. The stop event stops it
 * and removes those same callbacks, and the language event only changes its language. The plain
 * start event routes results through OnRecognize and OnProcessingNotify, which publish them again
 * as events, while the Ex event supplies the requester's own callbacks. Only one session runs at a
 * time.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.SpeechToText;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;

namespace VRMeeting.SpeechToText
{
    /// <summary>
    /// In-room device of the local speech-to-text: starts and stops the default recognizer on the app's
    /// speech-to-text events and hands its results to the requester (callbacks or events).
    /// </summary>
    public class LocalSpeechToTextDevice : MonoBehaviour
    {
        /// <summary>
        /// Both fields hold the delegates that the running session registered, so stopping can
        /// unregister exactly those; both are null while no session runs.
        /// </summary>
        private Action<SpeechToTextRecognizeResult> currentResultCallback = null;
        private Action<SpeechToTextHandlerProcessingResponse> currentNotifyCallback = null;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<LocalStartSpeechToTextEvent>(OnLocalStartSpeechToText);
            EventBus.StartListeningEvent<LocalStartSpeechToTextEventEx>(OnLocalStartSpeechToTextEx);
            EventBus.StartListeningEvent<LocalStopSpeechToTextEvent>(OnLocalStopSpeechToText);
            EventBus.StartListeningEvent<LocalSpeechToTextSetLanguageEvent>(OnLocalSpeechToTextSetLanguage);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<LocalStartSpeechToTextEvent>(OnLocalStartSpeechToText);
            EventBus.StopListeningEvent<LocalStartSpeechToTextEventEx>(OnLocalStartSpeechToTextEx);
            EventBus.StopListeningEvent<LocalStopSpeechToTextEvent>(OnLocalStopSpeechToText);
            EventBus.StopListeningEvent<LocalSpeechToTextSetLanguageEvent>(OnLocalSpeechToTextSetLanguage);
            // Disabling stops any running session with a fresh stop event, so no callbacks stay
            // registered on the shared recognizer after this component is gone.
            OnLocalStopSpeechToText(new LocalStopSpeechToTextEvent());
        }

        private void OnLocalStartSpeechToText(LocalStartSpeechToTextEvent theEvent)
        {
            StartRecognizing(theEvent.languageCode, OnRecognize, OnProcessingNotify);
        }

        private void OnLocalStartSpeechToTextEx(LocalStartSpeechToTextEventEx theEvent)
        {
            StartRecognizing(theEvent.languageCode, theEvent.resultCb, theEvent.notifyCb);
        }

        private void OnLocalSpeechToTextSetLanguage(LocalSpeechToTextSetLanguageEvent theEvent)
        {
            // Changes the language only; a running session is neither restarted nor stopped.
            SpeechToTextRecognitionManager.Instance.DefaultRecognition.SetLanguage(theEvent.languageCode);
        }

        private void StartRecognizing(LanguageCode languageCode, Action<SpeechToTextRecognizeResult> resultCallback, Action<SpeechToTextHandlerProcessingResponse> notifyCallback)
        {
            SpeechToTextRecognition recognition = SpeechToTextRecognitionManager.Instance.DefaultRecognition;
            // A second start while a session runs is ignored and its callbacks are never
            // registered, so the first requester keeps receiving the results.
            if (recognition.IsEnable())
            {
                Debug.Log("[LocalSpeechToTextDevice][StartRecognizing] already recognizing, skip...");
                return;
            }

            // The language is set before the start, so the new session recognizes in the requested
            // language.
            recognition.SetLanguage(languageCode);
            currentResultCallback = resultCallback;
            currentNotifyCallback = notifyCallback;
            recognition.RegisterCallback(currentResultCallback);
            recognition.RegisterHandlerProcessingNotifyCallback(currentNotifyCallback);
            recognition.StartRecognizing();
            Debug.Log("[LocalSpeechToTextDevice][StartRecognizing] language: " + languageCode + ", started: " + recognition.IsEnable());
        }

        private void OnLocalStopSpeechToText(LocalStopSpeechToTextEvent theEvent)
        {
            SpeechToTextRecognition recognition = SpeechToTextRecognitionManager.Instance.DefaultRecognition;
            // A stop without a running session does nothing, and any stored callbacks stay
            // untouched.
            if (!recognition.IsEnable())
            {
                return;
            }

            // With enableEndRecognition set, the stop passes the event's end callbacks so the
            // requester receives the last result and its status; otherwise the recognizer stops
            // without them.
            if (theEvent.enableEndRecognition)
            {
                recognition.StopRecognizing(theEvent.endResultCallback, theEvent.endProcessingStatusCallback);
            }
            else
            {
                recognition.StopRecognizing();
            }
            // The callbacks are removed only after the stop, and the fields are then cleared so
            // the next start registers fresh ones.
            recognition.UnRegisterCallback(currentResultCallback);
            recognition.UntegisterHandlerProcessingNotifyCallback(currentNotifyCallback);
            currentResultCallback = null;
            currentNotifyCallback = null;
        }

        private void OnRecognize(SpeechToTextRecognizeResult result)
        {
            // Every result, partial or final, goes out as a recognize event.
            EventBus.TriggerEvent(new LocalSpeechToTextRecognizeEvent(result));
            // Only a final result with at least one alternative also raises a capture event. A
            // final result with alternatives [a, b] captures the text of a; a final result with an
            // empty array raises only the recognize event.
            if (result.final && result.alternatives != null && result.alternatives.Length > 0)
            {
                EventBus.TriggerEvent(new LocalSpeechToTextCaptureEvent(result.alternatives[0].text));
            }
        }

        private void OnProcessingNotify(SpeechToTextHandlerProcessingResponse response)
        {
            EventBus.TriggerEvent(new LocalSpeechToTextProcessingNotifyEvent(response));
        }
    }
}
