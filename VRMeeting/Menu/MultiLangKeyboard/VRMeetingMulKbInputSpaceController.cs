/*
 * Voice typing for the keyboard input space. The start button asks for a language code and starts
 * recording: the local user is flagged as recording, the player info is pushed to the network, and
 * speech-to-text starts with a result callback and a status callback. Final results are appended
 * to the view's content and partial ones overwrite it. The latest status is read by Update each
 * frame to show the voice mark and to run an inactivity timer that stops recording. Stopping asks
 * non-streaming handlers for a last result; ForceStopRecording, which also runs on disable, stops
 * without callbacks.
 */
using System;
using CommonComponent;
// using VRMeeting.Global;
using VRMeeting.Multiplayer;
using VRPrototype.VoiceRecognition.Definitions;
using DG.Tweening;
using UnityEngine;
using VRMeeting.Events.SpeechToText;
using VRPrototype.VoiceRecognition.SpeechToTextService;

namespace VRMeeting.Menu.MultiLangKeyboard
{
    public class VRMeetingMulKbInputSpaceController : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned: OnEnable, Update and the partial-result path call it without a null
        /// check.
        /// </summary>
        [SerializeField]
        private VRMeetingMulKbInputSpaceView menuView = null;

        /// <summary>
        /// Set only in OnDestroy; the three speech callbacks return early once it is true.
        /// </summary>
        private bool isDestroyed = false;
        /// <summary>
        /// Gates all of Update's work; set by StartRecording and cleared by both stop paths and by
        /// OnDestroy.
        /// </summary>
        private bool isRecording;
        /// <summary>
        /// Becomes true once any non-empty text arrives, and the inactivity timer only counts after
        /// that, so a start with no text is never auto-cancelled.
        /// </summary>
        private bool isReceivedFirstText;
        /// <summary>
        /// Read only when StartRecording passes it to the recognizer, so a change takes effect at
        /// the next start.
        /// </summary>
        private LanguageCode language;

        private bool isAnnotationRecording;
        /// <summary>
        /// Overwritten by every processing notification and by each non-final result in
        /// OnSpeechToTextRecognize.
        /// </summary>
        private SpeechToTextHandlerProcessingStatus currentSpeechToTextProcStatus = SpeechToTextHandlerProcessingStatus.LastMessageNotSupport;

        public SpeechToTextHandlerProcessingStatus CurrentSpeechToTextProcStatus
        {
            get { return currentSpeechToTextProcStatus; }
        }

        private void OnEnable()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnEnable][Enter]");
            EventBus.StartListeningEvent<Events.Annotation.AnnotationStartRecordingEvent>(new CommonComponent.Callback<Events.Annotation.AnnotationStartRecordingEvent>(OnAnnotationStartRecordingEvent));
            EventBus.StartListeningEvent<Events.Annotation.AnnotationStopRecordingEvent>(new CommonComponent.Callback<Events.Annotation.AnnotationStopRecordingEvent>(OnAnnotationStopRecordingEvent));
            EventBus.StartListeningEvent<Events.Annotation.AnnotationReturnsLangCodeEvent>(new CommonComponent.Callback<Events.Annotation.AnnotationReturnsLangCodeEvent>(OnAnnotationReturnsLangCodeEvent));

            menuView.ResetButtonStatus();
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnEnable][Leave]");

        }

        private void OnDisable()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnDisable][Enter]");
            EventBus.StopListeningEvent<Events.Annotation.AnnotationStartRecordingEvent>(new CommonComponent.Callback<Events.Annotation.AnnotationStartRecordingEvent>(OnAnnotationStartRecordingEvent));
            EventBus.StopListeningEvent<Events.Annotation.AnnotationStopRecordingEvent>(new CommonComponent.Callback<Events.Annotation.AnnotationStopRecordingEvent>(OnAnnotationStopRecordingEvent));
            EventBus.StopListeningEvent<Events.Annotation.AnnotationReturnsLangCodeEvent>(new CommonComponent.Callback<Events.Annotation.AnnotationReturnsLangCodeEvent>(OnAnnotationReturnsLangCodeEvent));

            // Runs even when nothing is recording, so the stop events and the cleared recording
            // flag are always sent when the object is disabled.
            ForceStopRecording();
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnDisable][Leave]");
        }

        private void OnDestroy()
        {
            // Clearing isRecording stops Update's timer; isDestroyed makes any later speech
            // callback return at once.
            isRecording = false;
            isDestroyed = true;
        }

        // Update is called once per frame
        float autoCancelRecordingTimer = 0.0f;
        /// <summary>
        /// While recording, a VoiceDetected status shows the mark and zeroes the timer on every
        /// frame that status holds. After the first text, the timer counts seconds with no new text
        /// or detected voice. Example: the last text arrives at t = 0 and no voice follows; the
        /// mark turns off from 5.0 s, and at 7.0 s recording stops.
        /// </summary>
        void Update()
        {
            if (isRecording)
            {
                // for UI response, 
                // judge if detect voice
                if (currentSpeechToTextProcStatus == SpeechToTextHandlerProcessingStatus.VoiceDetected)
                {
                    menuView.SetDetectVoiceVisualVOT(true);

                    // reset timer
                    autoCancelRecordingTimer = 0.0f;
                }

                // have received at lease one text result already.
                if (isReceivedFirstText)
                {
                    autoCancelRecordingTimer += Time.deltaTime;

                    // Tested before the 5 s branch so the stop wins once both hold; StopRecording
                    // clears isRecording and isReceivedFirstText, so Update does nothing more
                    // until the next start.
                    if (autoCancelRecordingTimer >= 7.0f)
                    {
                        Debug.Log("[VRMeetingMulKbInputSpaceController]: Voice not recognized over 7.0 seconds, close VOT on keyboard.");

                        StopRecording();
                        menuView.OnStopVotBtnClick();
                    }
                    else if (autoCancelRecordingTimer >= 5.0f)
                    {
                        menuView.SetDetectVoiceVisualVOT(false);
                    }
                }
            }
        }

        /// <summary>
        /// Also called from the annotation language-code handler.
        /// </summary>
        public void SetLangCode(LanguageCode inLang)
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][SetLangCode][Enter] inLang : " + inLang.ToString());
            language = inLang;
            Debug.Log("[VRMeetingMulKbInputSpaceController][SetLangCode][Leave]");
        }

        public void OnStartVotBtnClick()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnStartVotBtnClick][Enter]");

            // StartRecording reads language right after this request, so it uses whatever value is
            // set by then; a reply that arrives later applies to the next start.
            EventBus.TriggerEvent(new Events.Annotation.PDSAnnotationOptionMenuRetrieveLangCodeEvent());
            StartRecording();

            // Zeroed here because neither stop path resets the timer.
            autoCancelRecordingTimer = 0.0f;

            Debug.Log("[VRMeetingMulKbInputSpaceController][OnStartVotBtnClick][Leave]");
        }

        public void OnStopVotBtnClick()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnStopVotBtnClick][Enter]");
            StopRecording();

            Debug.Log("[VRMeetingMulKbInputSpaceController][OnStopVotBtnClick][Leave]");
        }

        private void StartRecording()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][StartRecording][Enter]");

            isRecording = true;
            // The shared recording flag is set before the local player info is read and pushed to
            // NetworkManager, so the pushed info is read after the change.
            VRMeetingDataManager.instance.UsersData.SetMyIsRecording(true);

            var playerInfo = VRMeetingMultiplayerManager.instance.GetLocalPlayerInfo();
            NetworkManager.instance.SetPlayerInfo(playerInfo);

            // Results come back through OnSpeechToTextRecognize and statuses through
            // OnSpeechToTextProcessingNotify, with the language held at this moment.
            EventBus.TriggerEvent(new LocalStartSpeechToTextEventEx(new Action<SpeechToTextRecognizeResult>(OnSpeechToTextRecognize),
                                                                    new Action<SpeechToTextHandlerProcessingResponse>(OnSpeechToTextProcessingNotify),
                                                                    language));

            // VOTKeyboardController listens for this and splits its input at the cursor, so
            // dictated text goes where the cursor was.
            EventBus.TriggerEvent(new Events.MultiLangKeyboard.KeyboardStartRecordingEvent());

            Debug.Log("[VRMeetingMulKbInputSpaceController][StartRecording][Leave]");
        }

        private void StopRecording()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][StopRecording][Enter]");

            // set when recording progress
            isRecording = false;

            // reset temp variable
            isReceivedFirstText = false;

            // The keyboard is told before the recognizer stops, the reverse of
            // ForceStopRecording's order.
            EventBus.TriggerEvent(new Events.MultiLangKeyboard.KeyboardStopRecordingEvent());

            VRMeetingDataManager.instance.UsersData.SetMyIsRecording(false);

            var playerInfo = VRMeetingMultiplayerManager.instance.GetLocalPlayerInfo();
            NetworkManager.instance.SetPlayerInfo(playerInfo);

            // get S2T type, if non streaming, 
            // need to send stop recording event with callback to get last message
            // else, stop with no callback
            var registeredMachines = SpeechToTextRecognitionManager.Instance.RegisteredMachines;

            var tempIsNonStreaming = false;
            // One non-streaming handler among the registered machines is enough to ask for a last
            // result.
            foreach (var machine in registeredMachines)
            {
                if (machine.Value.RecognitionHandler is NonStreamingSpeechToTextHandler)
                {
                    tempIsNonStreaming = true;
                    break;
                }
            }
            Debug.Log("[VRMeetingMulKbInputSpaceController][StopRecording] tempIsNonStreaming : " + tempIsNonStreaming.ToString());

            if (tempIsNonStreaming)
            {
                // Passing OnLastSpeechToTextRecognize lets a last final result still reach the
                // view after isRecording is already false.
                EventBus.TriggerEvent(new LocalStopSpeechToTextEvent(new Action<SpeechToTextRecognizeResult>(OnLastSpeechToTextRecognize),
                                                                    new Action<SpeechToTextHandlerProcessingResponse>(OnSpeechToTextProcessingNotify)));
            }
            else
            {
                EventBus.TriggerEvent(new LocalStopSpeechToTextEvent());
            }

            Debug.Log("[VRMeetingMulKbInputSpaceController][StopRecording][Leave]");
        }

        public void ForceStopRecording()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][ForceStopRecording][Enter]");

            // set when recording progress
            isRecording = false;

            // reset temp variable
            isReceivedFirstText = false;

            // No callbacks are passed here, so any last result is not delivered to this object.
            EventBus.TriggerEvent(new LocalStopSpeechToTextEvent());
            EventBus.TriggerEvent(new Events.MultiLangKeyboard.KeyboardStopRecordingEvent());

            VRMeetingDataManager.instance.UsersData.SetMyIsRecording(false);

            var playerInfo = VRMeetingMultiplayerManager.instance.GetLocalPlayerInfo();
            NetworkManager.instance.SetPlayerInfo(playerInfo);

            Debug.Log("[VRMeetingMulKbInputSpaceController][ForceStopRecording][Leave]");
        }

        public void OnSpeechToTextRecognize(SpeechToTextRecognizeResult inEvent)
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextRecognize][Enter]");

            // Unity's overloaded equality makes null == this true once the component is destroyed,
            // alongside the isDestroyed flag.
            if (null == this || null == gameObject || isDestroyed)
            {
                Debug.LogError("[VRMeetingMulKbInputSpaceController][OnSpeechToTextRecognize][Leave] The GO or script is destroyed, but callback called by the S2T core.");
                return;
            }

            // Logging only; the checks below repeat the null and length tests.
            if (null != inEvent.alternatives && inEvent.alternatives.Length > 0)
            {
                Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextRecognize] final : " + inEvent.final.ToString() + ", result : " + inEvent.alternatives[0].text);
            }

            // final result -> add new result
            if (inEvent.final)
            {
                Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextRecognize] Has final result, update to UI");
                if (null != inEvent.alternatives && inEvent.alternatives.Length > 0 &&
                    !string.IsNullOrEmpty(inEvent.alternatives[0].text) &&
                    null != menuView)
                {
                    menuView.AppendContentText(inEvent.alternatives[0].text);

                    // reset timer
                    autoCancelRecordingTimer = 0.0f;

                    // set flag to receive first text
                    isReceivedFirstText = true;
                }
            }
            else // no final result -> replace overwrite whole string
            {
                Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextRecognize] No final result, check has text return or not");
                Debug.Log("[VRMeetingMulKbInputSpaceController] CurrentSpeechToTextProcStatus is RecognizingError");
                // Every non-final result first sets RecognizingError, which stays if alternatives
                // is null or empty. It is then narrowed to RecognizingNoResult for empty text or
                // to Recognizing for text.
                currentSpeechToTextProcStatus = SpeechToTextHandlerProcessingStatus.RecognizingError;
                //because recognzied not final, it might be a no speech detect message, 
                if (null != inEvent.alternatives && inEvent.alternatives.Length > 0)
                {
                    // no speech detection, totally ignore
                    if (string.IsNullOrEmpty(inEvent.alternatives[0].text))
                    {
                        Debug.Log("[VRMeetingMulKbInputSpaceController] CurrentSpeechToTextProcStatus is RecognizingNoResult");
                        currentSpeechToTextProcStatus = SpeechToTextHandlerProcessingStatus.RecognizingNoResult;
                    }
                    else  // partial result, replace overwrite
                    {
                        // updatevisual
                        menuView.ReplaceContentText(inEvent.alternatives[0].text);

                        // reset timer
                        autoCancelRecordingTimer = 0.0f;

                        // set flag to receive first text
                        isReceivedFirstText = true;

                        Debug.Log("[VRMeetingMulKbInputSpaceController] CurrentSpeechToTextProcStatus is Recognizing");
                        currentSpeechToTextProcStatus = SpeechToTextHandlerProcessingStatus.Recognizing;
                    }
                }
            }

            Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextRecognize][Leave]");
        }

        public void OnSpeechToTextProcessingNotify(SpeechToTextHandlerProcessingResponse inEvent)
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextProcessingNotify][Enter]");

            if (null == this || null == gameObject || isDestroyed)
            {
                Debug.LogError("[VRMeetingMulKbInputSpaceController][OnSpeechToTextProcessingNotify][Leave] The GO or script is destroyed, but callback called by the S2T core.");
                return;
            }

            // Stored as given; Update only acts on VoiceDetected, and it keeps acting on it until
            // another status replaces it.
            currentSpeechToTextProcStatus = inEvent.reason;

            Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextProcessingNotify] notify : " + currentSpeechToTextProcStatus.ToString());

            Debug.Log("[VRMeetingMulKbInputSpaceController][OnSpeechToTextProcessingNotify][Leave]");
        }

        public void OnLastSpeechToTextRecognize(SpeechToTextRecognizeResult inEvent)
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnLastSpeechToTextRecognize][Enter]");

            if (null == this || null == gameObject || isDestroyed)
            {
                Debug.LogError("[VRMeetingMulKbInputSpaceController][OnLastSpeechToTextRecognize][Leave] The GO or script is destroyed, but callback called by the S2T core.");
                return;
            }

            // Only reached for non-streaming stops, after isRecording is already false.
            if (inEvent.final)
            {
                if (null != inEvent.alternatives && 
                    inEvent.alternatives.Length > 0 && 
                    !string.IsNullOrEmpty(inEvent.alternatives[0].text))
                {
                    // Replaces only when the last result is longer than the content: content
                    // "hello" (5) and last "hello world" (11) is replaced, while a last result of
                    // equal or shorter length is dropped.
                    if (menuView.GetContentText().Length < inEvent.alternatives[0].text.Length )
                    {
                        Debug.Log("[VRMeetingMulKbInputSpaceController][OnLastSpeechToTextRecognize] Got last final result, replace the last text");
                    
                        menuView.ReplaceContentText(inEvent.alternatives[0].text);

                        // reset timer
                        autoCancelRecordingTimer = 0.0f;

                        // set flag to receive first text
                        isReceivedFirstText = true;
                    }
                }
                else
                {
                    Debug.Log("[VRMeetingMulKbInputSpaceController][OnLastSpeechToTextRecognize] Got last final result, and it's empty, no need to update UI");
                }
            }
            else
            {
                Debug.Log("[VRMeetingMulKbInputSpaceController][OnLastSpeechToTextRecognize] Result is not final, do nothing");
            }

            Debug.Log("[VRMeetingMulKbInputSpaceController][OnLastSpeechToTextRecognize][Leave]");
        }

        /// <summary>
        /// While an annotation records, the voice typing start button is disabled; the stop handler
        /// enables it again.
        /// </summary>
        private void OnAnnotationStartRecordingEvent(Events.Annotation.AnnotationStartRecordingEvent inEvent)
        {
            isAnnotationRecording = true;
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnAnnotationStartRecordingEvent] isAnnotationRecording : " + isAnnotationRecording.ToString());

            if (null != menuView)
            {
                menuView.SetStartVotBtnEnable(false);
            }
        }
        private void OnAnnotationStopRecordingEvent(Events.Annotation.AnnotationStopRecordingEvent inEvent)
        {
            isAnnotationRecording = false;
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnAnnotationStopRecordingEvent] isAnnotationRecording : " + isAnnotationRecording.ToString());

            if (null != menuView)
            {
                menuView.SetStartVotBtnEnable(true);
            }
        }
        private void OnAnnotationReturnsLangCodeEvent(Events.Annotation.AnnotationReturnsLangCodeEvent inEvent)
        {
            Debug.Log("[VRMeetingMulKbInputSpaceController][OnAnnotationReturnsLangCodeEvent] language : " + inEvent.langCode.ToString());
            // Routed through SetLangCode, so the value is used at the next StartRecording.
            this.SetLangCode(inEvent.langCode);
        }
    }
}
