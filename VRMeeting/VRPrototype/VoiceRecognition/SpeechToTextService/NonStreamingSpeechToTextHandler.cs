/*
 * Recognizes speech one utterance at a time. Update drains the microphone stream chunk by chunk
 * while running, and the streaming service's speaking test sorts each chunk. Speaking chunks
 * append their samples to the utterance buffer, and the first quiet chunk after speech sends the
 * buffer for recognition. Recognition turns the samples into 16-bit PCM and calls the recognizer
 * synchronously. It then reports transcripts, matched keywords and a processing status. Stopping
 * drains what is buffered and sends any leftover utterance.
 */
using System;
using System.Collections.Generic;
using CommonComponent.MicrophoneRecording;
using CommonComponent.Vad;
using Google.Cloud.Speech.V1;
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.Utilities;

namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// Non-streaming recognition (Google): the microphone is cut into utterances by voice activity detection and
    /// each finished utterance is sent to the recognizer at once.
    /// </summary>
    public class NonStreamingSpeechToTextHandler : SpeechToTextHandler
    {
        /// <summary>
        /// Passed unchanged to the streaming service's speaking test for each chunk.
        /// </summary>
        private const int speakingSampleWindow = 256;
        private const float speakingThreshold = 0.02f;

        private AudioResourceStreamingService streamingService = null;
        private SpeechClient speechClient = null;
        private readonly List<float> utterance = new List<float>();
        /// <summary>
        /// Replaced by the microphone's own rate on each start, and sent as the sample rate, so it
        /// must match the recorded data.
        /// </summary>
        private int utteranceFrequency = 16000;
        /// <summary>
        /// Makes VoiceDetected fire once per utterance. It is reset when the utterance is sent.
        /// </summary>
        private bool isVoiceDetected = false;

        public override bool IsSupportKeywordRecognize()
        {
            return true;
        }

        protected override bool OnStartHandler()
        {
            // Recording is started only when it is not already running, so an existing recording
            // is reused.
            if (!MicrophoneRecordingManager.IsRecording())
            {
                MicrophoneRecordingManager.StartRecording();
            }

            if (streamingService == null)
            {
                streamingService = gameObject.AddComponent<AudioResourceStreamingService>();
            }

            MicResource micResource = new MicResource();
            // Any failure in checking the microphone, setting up or starting the stream returns
            // false, and the base class reports MicrophoneUnavailable.
            if (!micResource.IsValid() || !streamingService.Setup(micResource) || !streamingService.StartStreaming())
            {
                return false;
            }

            utteranceFrequency = micResource.GetFrequency();
            speechClient = SpeechClient.Create();
            // Drops samples left from an earlier run so they cannot join the first new utterance.
            utterance.Clear();
            isVoiceDetected = false;
            return true;
        }

        protected override void OnStopHandler(Action<SpeechToTextRecognizeResult> endResultCallback, Action<SpeechToTextHandlerProcessingResponse> endProcessingCallback)
        {
            // isRunning is already false here, so Update no longer drains. Chunks still buffered
            // are read once, and utterances they finish go to the usual callbacks.
            ReadChunks();
            streamingService.StopStreaming();
            // Speech still going on at stop time is sent to the end callbacks. A stop during
            // silence sends nothing.
            if (utterance.Count > 0)
            {
                RecognizeUtterance(endResultCallback, endProcessingCallback);
            }
        }

        private void Update()
        {
            if (IsRunning())
            {
                ReadChunks();
            }
        }

        private void ReadChunks()
        {
            // Loops until no chunk is left, so one frame can finish and send several utterances.
            while (streamingService.IsChunkAvailable())
            {
                AudioClip chunk;
                if (!streamingService.GetNextChunk(out chunk))
                {
                    break;
                }

                // Quiet chunks are dropped. Only speaking chunks add samples, so silence never
                // reaches the recognizer.
                if (streamingService.IsSpeaking(speakingSampleWindow, speakingThreshold))
                {
                    if (!isVoiceDetected)
                    {
                        isVoiceDetected = true;
                        NotifyProcessing(processingCallback, SpeechToTextHandlerProcessingStatus.VoiceDetected);
                    }
                    float[] data = new float[chunk.samples * chunk.channels];
                    chunk.GetData(data, 0);
                    utterance.AddRange(data);
                }
                else if (utterance.Count > 0)
                {
                    // The first quiet chunk after speech ends the utterance. RecognizeUtterance
                    // blocks until the recognizer answers.
                    RecognizeUtterance(resultCallback, processingCallback);
                }
            }
        }

        private void RecognizeUtterance(Action<SpeechToTextRecognizeResult> callback, Action<SpeechToTextHandlerProcessingResponse> notifyCallback)
        {
            // Each float becomes a little-endian 16-bit sample: 0.5 gives 0.5 × 32767 = 16383.5,
            // truncated to 16383 (0x3FFF), stored as 0xFF then 0x3F. Values outside -1 to 1 are
            // clamped first.
            byte[] pcm = new byte[utterance.Count * 2];
            for (int i = 0; i < utterance.Count; i++)
            {
                short sample = (short)(Mathf.Clamp(utterance[i], -1f, 1f) * short.MaxValue);
                pcm[i * 2] = (byte)(sample & 0xff);
                pcm[i * 2 + 1] = (byte)((sample >> 8) & 0xff);
            }
            // Cleared before the request, so samples gathered later start a new utterance even if
            // this request fails.
            utterance.Clear();
            isVoiceDetected = false;

            // The enum name is used as a language tag with '_' swapped for '-': zh_TW becomes
            // "zh-TW".
            RecognitionConfig config = new RecognitionConfig
            {
                SampleRateHertz = utteranceFrequency,
                LanguageCode = language.ToString().Replace('_', '-')
            };

            SpeechToTextRecognizeResult result = new SpeechToTextRecognizeResult();
            try
            {
                // Synchronous Recognize call, so the calling frame waits for the service's reply.
                RecognizeResponse response = speechClient.Recognize(config, RecognitionAudio.FromBytes(pcm));
                if (response.Results.Count > 0 && response.Results[0].Alternatives.Count > 0)
                {
                    IList<SpeechRecognitionAlternative> candidates = response.Results[0].Alternatives;
                    result.final = true;
                    result.alternatives = new SpeechToTextAlternative[candidates.Count];
                    for (int i = 0; i < candidates.Count; i++)
                    {
                        result.alternatives[i] = new SpeechToTextAlternative(candidates[i].Transcript, candidates[i].Confidence);
                    }
                    // Keywords are searched only in the first candidate, and they carry its
                    // confidence.
                    result.keywords = FindKeywords(candidates[0].Transcript, candidates[0].Confidence);
                    result.keywordExist = result.keywords.Length > 0;
                    NotifyProcessing(notifyCallback, SpeechToTextHandlerProcessingStatus.Recognizing);
                }
                else
                {
                    // nothing recognized in the utterance
                    result.final = false;
                    // A reply with no result still reaches the callback, with final false and one
                    // empty candidate.
                    result.alternatives = new SpeechToTextAlternative[] { new SpeechToTextAlternative(string.Empty, 0f) };
                    NotifyProcessing(notifyCallback, SpeechToTextHandlerProcessingStatus.RecognizingNoResult);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[NonStreamingSpeechToTextHandler] recognize failed: " + e.Message);
                // On failure only the error status is reported. The result callback is not called
                // for this utterance.
                NotifyProcessing(notifyCallback, SpeechToTextHandlerProcessingStatus.RecognizingError);
                return;
            }

            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
