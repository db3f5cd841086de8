/*
 * Detects whether the local microphone carries speech by polling an AudioResourceSpeakingService
 * fed from MicResource once per frame. Each change is reported through detectedAction, with true
 * for started and false for stopped. StartVAD picks a start and end threshold for the current
 * headset, sets up the service and launches the DetectStreamingAudio coroutine; StopVAD, or
 * disabling the component, ends it. The threshold passed while silent is higher than the one
 * passed while speaking, for example 0.115 against 0.1 for Vive. isStreaming alone keeps the
 * coroutine looping and blocks a second start.
 */
using CommonComponent.VoiceChat;
using Photon.Voice.PUN;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRPrototype.VoiceRecognition.Diagnostic;
using VRPrototype.VoiceRecognition.Utilities;

namespace CommonComponent.Vad
{
    public class VadUtil : MonoBehaviour
    {
        private AudioResourceSpeakingService streamingQueueServices;
        private bool isStreaming = false;
        private bool isSpeaking = false;
        /// <summary>
        /// These initial values are replaced on every StartVAD, either by the defaults below or by
        /// a device pair.
        /// </summary>
        private float startSpeakingThreshold = 0.055f;
        private float endSpeakingThreshold = 0.045f;
        private float startSpeakingThresholdDefault = 0.015f;
        private float endSpeakingThresholdDefault = 0.005f;

        /// <summary>
        /// The per-device pairs are serialized so they can be tuned on the component; each end
        /// value sits below its start value.
        /// </summary>
        [SerializeField]
        private float startSpeakingThresholdPurePC = 0.075f;
        [SerializeField]
        private float endSpeakingThresholdPurePC = 0.065f;

        [SerializeField]
        private float startSpeakingThresholdFocus = 0.5f;
        [SerializeField]
        private float endSpeakingThresholdFocus = 0.4f;

        [SerializeField]
        private float startSpeakingThresholdVive = 0.115f;
        [SerializeField]
        private float endSpeakingThresholdVive = 0.1f;

        [SerializeField]
        private float startSpeakingThresholdHorus = 0.085f;
        [SerializeField]
        private float endSpeakingThresholdHorus = 0.075f;

        [SerializeField]
        private float startSpeakingThresholdAndroid = 0.075f;
        [SerializeField]
        private float endSpeakingThresholdAndroid = 0.065f;

        [SerializeField]
        private float startSpeakingThresholdMacBookSet1 = 0.015f;
        [SerializeField]
        private float endSpeakingThresholdMacBookSet1 = 0.005f;        [SerializeField]        
        private float startSpeakingThresholdMacBookSet2 = 0.009f;
        [SerializeField]
        private float endSpeakingThresholdMacBookSet2 = 0.005f;

        /// <summary>
        /// Passed to IsSpeaking every frame as the sample window, together with the threshold for
        /// the current state.
        /// </summary>
        private int speakingTimeoutSampleWindow = 256;
        /// <summary>
        /// Seconds without detection, measured in real time, before the non-HTCMultiMedia branch
        /// reports silence.
        /// </summary>
        private float speakingTimeOutThreshold = 0.8f;
        /// <summary>
        /// Public, so callers can also attach to it directly; StartListeningToDetectedEvent and
        /// StopListeningToDetectedEvent add and remove handlers here.
        /// </summary>
        public System.Action<bool> detectedAction;


        private void OnEnable()
        {
            AudioSettings.OnAudioConfigurationChanged += OnAudioConfigurationChangedCallback;
        }

        private void OnDisable()
        {
            AudioSettings.OnAudioConfigurationChanged -= OnAudioConfigurationChangedCallback;

            // Disabling the component stops detection and, if speech was in progress, reports
            // false to listeners.
            StopVAD();
        }

        public void StartListeningToDetectedEvent(System.Action<bool> callback)
        {
            detectedAction += callback;
        }

        public void StopListeningToDetectedEvent(System.Action<bool> callback)
        {
            detectedAction -= callback;
        }

        public bool IsSpeaking()
        {
            return isSpeaking;
        }

        private void OnAudioConfigurationChangedCallback(bool value)
        {

        }

        /**
       * @desc Start Voice Activity Detection
       */
        public void StartVAD()
        {
            // Starts from the defaults so that a device without its own pair, or a scene without a
            // VRSystem, never keeps an earlier device's values.
            startSpeakingThreshold = startSpeakingThresholdDefault;
            endSpeakingThreshold = endSpeakingThresholdDefault;
            if (VRSystem.instance != null)
            {
                // Devices not listed, such as VivePro2, Index, Oculus or PureIos, fall to the
                // default branch. Focus and Hubble share a pair, and so do Vive and VivePro.
                switch (VRSystem.instance.CurrentHeadSetDevice)
                {
                    case VRHeadSetDevice.PurePc:
                        Debug.Log("[VRMeetingVADManager][StartVAD] Apply PurePC threshold.");
                        startSpeakingThreshold = startSpeakingThresholdPurePC;
                        endSpeakingThreshold = endSpeakingThresholdPurePC;
                        break;
                    case VRHeadSetDevice.Focus:
                    case VRHeadSetDevice.Hubble:
                        Debug.Log("[VRMeetingVADManager][StartVAD] Apply Focus threshold.");
                        startSpeakingThreshold = startSpeakingThresholdFocus;
                        endSpeakingThreshold = endSpeakingThresholdFocus;
                        break;
                    case VRHeadSetDevice.Vive:
                    case VRHeadSetDevice.VivePro:
                        Debug.Log("[VRMeetingVADManager][StartVAD] Apply Vive threshold.");
                        startSpeakingThreshold = startSpeakingThresholdVive;
                        endSpeakingThreshold = endSpeakingThresholdVive;
                        break;
                    case VRHeadSetDevice.Horus:
                        Debug.Log("[VRMeetingVADManager][StartVAD] Apply Horus threshold.");
                        startSpeakingThreshold = startSpeakingThresholdHorus;
                        endSpeakingThreshold = endSpeakingThresholdHorus;
                        break;
                    case VRHeadSetDevice.PureAndroid:
                        Debug.Log("[VRMeetingVADManager][StartVAD] Apply Android threshold.");
                        startSpeakingThreshold = startSpeakingThresholdAndroid;
                        endSpeakingThreshold = endSpeakingThresholdAndroid;
                        break;
                    case VRHeadSetDevice.PureMacOS:
                        // Macs are split by a device model prefix. A matching model uses set 2;
                        // every other Mac uses set 1, whose values equal the defaults.
                        if(SystemInfo.deviceModel.StartsWith("MacBookPro18,"))
                        {
                            Debug.Log("[VRMeetingVADManager][StartVAD] Apply Mac threshold-2.");
                            startSpeakingThreshold = startSpeakingThresholdMacBookSet2;
                            endSpeakingThreshold = endSpeakingThresholdMacBookSet2;
                        }
                        else
                        {
                            Debug.Log("[VRMeetingVADManager][StartVAD] Apply Mac threshold-1.");
                            startSpeakingThreshold = startSpeakingThresholdMacBookSet1;
                            endSpeakingThreshold = endSpeakingThresholdMacBookSet1;
                        }

                        break;
                    default:
                        Debug.Log("[VRMeetingVADManager][StartVAD] Apply default threshold.");
                        break;
                }
            }

            if (streamingQueueServices == null)
            {
                streamingQueueServices = this.gameObject.AddComponent<AudioResourceSpeakingService>();
            }
            // Setup runs before the running check, so a repeated call still hands the service a
            // new MicResource but starts no second coroutine. The thresholds chosen above take
            // effect even then, because the coroutine reads them every frame.
            streamingQueueServices.Setup(new MicResource());
            if (isStreaming)
            {
                Debug.LogWarning("[VRMeetingVADManager][StartVAD] streaming is already running, skip...");
                return;
            }

            isStreaming = true;
            StartCoroutine(DetectStreamingAudio());
        }

        /**
        * @desc Stop Voice Activity Detection
        */
        public void StopVAD()
        {
            Debug.Log("[VRMeetingVADManager][StopVAD]");

            if (!isStreaming)
            {
                Debug.LogWarning("[VRMeetingVADManager][StopVAD] streaming is already stopped, skip...");
                return;
            }

            StopStreaming();
        }

        private void StopStreaming()
        {
            Debug.Log("[VRMeetingVADManager][StopStreaming]");
            isStreaming = false;
            // Reports the end of speech before the state is cleared, so listeners never stay in a
            // speaking state after a stop.
            if (isSpeaking)
            {
                isSpeaking = false;
                if (detectedAction != null)
                {
                    detectedAction(false);
                }
            }
            streamingQueueServices.StopStreaming();
        }

        private IEnumerator DetectStreamingAudio()
        {
            Debug.Log("[VRMeetingVADManager][DetectStreamingAudio]");
            // The service is started inside the coroutine, so it runs only while this loop can
            // watch it.
            streamingQueueServices.StartStreaming();

            isSpeaking = false;
            // Starts at the current time, so the timeout has already passed until speech is first
            // detected.
            float silentTimeout = Time.realtimeSinceStartup;
            float tempSpeakingThreshold = 0;

            while (isStreaming)
            {
                // If the service stops on its own, StopStreaming reports any end of speech and
                // clears isStreaming before the coroutine exits.
                if (!streamingQueueServices.IsStreaming())
                {
                    Debug.Log("[VRMeetingVADManager][DetectStreamingAudio] streaming queue stopped, abort...");
                    StopStreaming();
                    yield break;
                }

                // While silent the start threshold is used; while speaking, the lower end
                // threshold.
                if (!isSpeaking)
                {
                    tempSpeakingThreshold = startSpeakingThreshold;
                }
                else
                {
                    tempSpeakingThreshold = endSpeakingThreshold;
                }

                // The HTCMultiMedia branch follows IsSpeaking frame by frame, so a single frame
                // without detection ends speech at once.
                if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
                {
                    if (streamingQueueServices.IsSpeaking(speakingTimeoutSampleWindow, tempSpeakingThreshold))
                    {
                        if (!isSpeaking)
                        {
                            Debug.Log("[VRMeetingVADManager][DetectStreamingAudio] voice detected");
                            if (detectedAction != null)
                            {
                                detectedAction(true);
                            }
                        }
                        isSpeaking = true;
                        silentTimeout = Time.realtimeSinceStartup + speakingTimeOutThreshold;
                    }
                    else
                    {
                        if (isSpeaking)
                        {
                            Debug.Log("[VRMeetingVADManager][DetectStreamingAudio] voice go silence");
                            if (detectedAction != null)
                            {
                                detectedAction(false);
                            }
                        }
                        isSpeaking = false;
                    }
                }
                else
                {
                    // This branch holds speech through short gaps: each detection pushes
                    // silentTimeout 0.8 s ahead, and only a frame past that moment reports false.
                    // Example: detections up to t = 10.0 s set the timeout to 10.8 s, so a frame
                    // at 10.5 s still counts as speaking, and the first frame after 10.8 s ends
                    // speech.
                    if (streamingQueueServices.IsSpeaking(speakingTimeoutSampleWindow, tempSpeakingThreshold))
                    {
                        if (!isSpeaking)
                        {
                            Debug.Log("[VRMeetingVADManager][DetectStreamingAudio] voice detected");
                            if (detectedAction != null)
                            {
                                detectedAction(true);
                            }
                        }
                        isSpeaking = true;
                        silentTimeout = Time.realtimeSinceStartup + speakingTimeOutThreshold;
                    }


                    // This check also runs right after a detection, but the timeout is then 0.8 s
                    // in the future and cannot have passed.
                    if (Time.realtimeSinceStartup > silentTimeout)
                    {
                        if (isSpeaking)
                        {
                            Debug.Log("[VRMeetingVADManager][DetectStreamingAudio] voice go silence");
                            if (detectedAction != null)
                            {
                                detectedAction(false);
                            }
                        }
                        isSpeaking = false;
                    }
                }

                yield return null;
            }

            Debug.Log("[VRMeetingVADManager][DetectStreamingAudio] coroutine stopped");
            // Reached after StopStreaming has cleared isStreaming. The service is stopped again
            // here, and isSpeaking is cleared without a callback because StopStreaming already
            // reported the change.
            streamingQueueServices.StopStreaming();
            isSpeaking = false;
        }
    }
}
