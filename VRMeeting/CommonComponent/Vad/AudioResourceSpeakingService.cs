/*
 * Reports whether someone is speaking on a streamed audio resource that is written as a ring
 * buffer. Each frame, Update notes when the resource's write position last moved, so IsSpeaking
 * can answer false for a stalled stream. Depending on the configured VAD solution, IsSpeaking
 * either asks a detector component that a coroutine feeds with fixed-size sample blocks through a
 * multi-thread queue, or checks the peak amplitude of the latest window itself. Setup must be
 * called before StartStreaming, and the chunk and dump parts of the streaming interface are not
 * provided.
 */
using CommonComponent.MicrophoneRecording;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRPrototype.VoiceRecognition.Diagnostic;
using VRPrototype.VoiceRecognition.Utilities;

namespace CommonComponent.Vad
{
    public class AudioResourceSpeakingService : AudioStreamingService
    {
        private IAudioResource streamingResource;
        private bool isStreaming = false;
        private int previousDumpPos = 0;
        private int previousWritePosition = 0;
        /// <summary>
        /// Real time at which the write position was last seen to change; IsSpeaking compares it
        /// against updateSilenceThreshold.
        /// </summary>
        private float lastWritePositionUpdateTime = 0f;
        private int queueLength = 30;
        private float updateSilenceThreshold = 0.5f;  // 0.5 seconds silence detection for microphone
        private IVad vadDetector;
        MultiThreadQueue<float[]> multiThreadQueue;
        /// <summary>
        /// Read cursor of PushVadDataCoroutine. Samples before it, counted modulo the buffer
        /// length, have already been queued for the detector.
        /// </summary>
        private int previousWriteVadDataPosition = 0;

        void Update()
        {
            if (isStreaming)
            {
                UpdateWritePosition();
            }
        }

        void UpdateWritePosition()
        {
            if (streamingResource.GetWritePosition() != previousWritePosition)
            {
                lastWritePositionUpdateTime = Time.realtimeSinceStartup;
            }
            previousWritePosition = streamingResource.GetWritePosition();
        }

        /// <summary>
        /// The resource can only be swapped while idle, because the coroutine and IsSpeaking read
        /// it. The detector component is added once to this GameObject and kept for later Setups.
        /// </summary>
        public bool Setup(IAudioResource audioResource)
        {
            if (!isStreaming)
            {
                streamingResource = audioResource;
                if (vadDetector == null)
                {
                    vadDetector = gameObject.AddComponent<HtcVad>();
                }
                return true;
            }
            else
            {
                Debug.Log("[AudioResourceSpeakingService] fail assign streaming resource, service is running");
                return false;
            }
        }

        public override bool StartStreaming()
        {
            Debug.Log("[AudioResourceSpeakingService][StartStreaming]");
            if (streamingResource == null)
            {
                Debug.Log("[AudioResourceSpeakingService::StartStreamingQueue] streamingSource is null, abort...");
                return false;
            }

            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                multiThreadQueue = new MultiThreadQueue<float[]>();
                vadDetector.Initialize(streamingResource, multiThreadQueue);
                // Starts the cursor at the current write position, so only audio written after
                // this call reaches the detector.
                previousWriteVadDataPosition = streamingResource.GetWritePosition();
            }

            // Must be set before the coroutine starts. StartCoroutine runs it up to its first
            // yield at once, and its loop exits immediately while isStreaming is false.
            isStreaming = true;

            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                StartCoroutine(PushVadDataCoroutine());
            }
            
            return true;
        }

        public override bool StopStreaming()
        {
            Debug.Log("[AudioResourceSpeakingService][StopStreaming]");
            // Clearing the flag makes PushVadDataCoroutine leave its loop on its next frame.
            isStreaming = false;

            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                StopCoroutine(PushVadDataCoroutine());
                if (multiThreadQueue != null)
                {
                    multiThreadQueue.Dispose();
                }
                if (vadDetector != null)
                {
                    vadDetector.Dispose();
                }
            }

            return true;
        }

        public override bool IsChunkAvailable()
        {
            Debug.LogWarning("[AudioResourceSpeakingService][GetNextChunk] Not supported.");
            return false;
        }

        public override bool IsStreaming()
        {
            return isStreaming;
        }

        public override bool GetNextChunk(out AudioClip audioClip)
        {
            Debug.LogWarning("[AudioResourceSpeakingService][GetNextChunk] Not supported.");
            audioClip = null;
            return false;
        }

        public override bool IsSpeaking(int sampleWindow, float threshold)
        {
            // Refreshes the movement timestamp so the answer doesn't depend on whether Update has
            // already run this frame.
            UpdateWritePosition();
            // If the write position hasn't changed for more than 0.5 s, the source is stalled and
            // this counts as silence.
            if (Time.realtimeSinceStartup - lastWritePositionUpdateTime > updateSilenceThreshold)
            {
                return false;
            }

            if (!streamingResource.IsRunning())
            {
                return false;
            }
            int writePosition = streamingResource.GetWritePosition();
            // A valid write position lies in [0, sample length); anything else is treated as a
            // broken source.
            if (writePosition >= streamingResource.GetSampleLength())
            {
                Debug.Log("[AudioResourceSpeakingService::IsSpeaking] write position error, return false...");
                return false;
            }

            // Start of the window. When fewer than sampleWindow samples come before the write
            // position, it is clamped to 0, and the window reads from the start of the buffer
            // instead of wrapping.
            int pos = writePosition - sampleWindow;
            if (pos < 0)
            {
                pos = 0;
            }

            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia && vadDetector != null)
            {
                return vadDetector.IsSpeaking();
            }
            else
            {
                float[] waveData = new float[sampleWindow];
                streamingResource.GetData(waveData, pos);
                // Peak test using the larger of the most negative sample's magnitude and the
                // maximum sample. For samples between -0.3 and 0.2 the peak is 0.3, so a threshold
                // of 0.1 reports speech and 0.4 reports silence.
                if (Mathf.Max(Mathf.Abs(Mathf.Min(waveData)), Mathf.Max(waveData)) < threshold)
                {
                    return false;
                }

                return true;
            }
        }

        public override bool ForceDumpAll(out AudioClip audioClip)
        {
            Debug.LogWarning("[AudioResourceSpeakingService][ForceDumpAll] Not supported.");
            audioClip = null;
            return false;
        }

        private IEnumerator PushVadDataCoroutine()
        {
            Debug.Log("[AudioResourceSpeakingService::PushVadDataCoroutine] corutine started");
            while (isStreaming)
            {
                // Each frame, copies every whole block of newly written samples from the ring
                // buffer into the queue, in order, so the detector sees a continuous stream.
                int currentWriteVadDataPosition = streamingResource.GetWritePosition();
                if (currentWriteVadDataPosition >= streamingResource.GetSampleLength())
                {
                    Debug.Log("[AudioResourceSpeakingService::PushVadDataCoroutine] write position error.");
                    StopStreaming();
                    yield break;
                }

                if (currentWriteVadDataPosition != previousWriteVadDataPosition)
                {
                    if (currentWriteVadDataPosition < previousWriteVadDataPosition)
                    {
                        // The writer has wrapped past the end. Example with 160000 samples and
                        // 160-sample blocks: previous 159840 and current 320 give (160 + 320 + 1)
                        // / 160 = 3 blocks, and the cursor wraps from 160000 to 0 after the first.
                        int pushNum = (streamingResource.GetSampleLength() - previousWriteVadDataPosition + currentWriteVadDataPosition + 1) / vadDetector.GetInputDataLength();

                        for (int currentpushNum = 0; currentpushNum < pushNum; currentpushNum++)
                        {
                            float[] waveData = new float[vadDetector.GetInputDataLength()];
                            streamingResource.GetData(waveData, previousWriteVadDataPosition);
                            multiThreadQueue.Enqueue(waveData);

                            previousWriteVadDataPosition += vadDetector.GetInputDataLength();
                            if (previousWriteVadDataPosition >= streamingResource.GetSampleLength())
                            {
                                // Keeps the cursor inside the buffer so the next GetData starts at
                                // the wrapped index.
                                previousWriteVadDataPosition -= streamingResource.GetSampleLength();
                            }
                        }
                    }
                    else
                    {
                        // Only whole blocks are queued, and any remainder waits for a later frame.
                        // Example: previous 0, current 500 and blocks of 160 queue 3 blocks and
                        // leave the cursor at 480.
                        if (currentWriteVadDataPosition - previousWriteVadDataPosition >= vadDetector.GetInputDataLength())
                        {
                            int getNum = (currentWriteVadDataPosition - previousWriteVadDataPosition) / vadDetector.GetInputDataLength();
                            for(int currentGetNum = 0; currentGetNum < getNum; currentGetNum++)
                            {
                                float[] waveData = new float[vadDetector.GetInputDataLength()];
                                streamingResource.GetData(waveData, previousWriteVadDataPosition);
                                multiThreadQueue.Enqueue(waveData);
                                previousWriteVadDataPosition += vadDetector.GetInputDataLength();
                            }
                            
                        }
                    }
                }
                yield return null;
            }
            Debug.Log("[AudioResourceSpeakingService::PushVadDataCoroutine] corutine stopped");
        }

        private int GetChunkSampleStep(float duration)
        {
            // Converts seconds to a sample count, rounded down: 0.5 s at 16000 Hz is 8000 samples.
            return Mathf.FloorToInt(duration * streamingResource.GetFrequency());
        }
    }
}
