/*
 * Turns audio arriving in an IAudioResource ring buffer into a queue of AudioClip chunks. Under
 * the HTCMultiMedia VAD setting it also feeds fixed-size sample blocks to a voice activity
 * detector. Setup must be called first to bind the resource, choose the chunk length and create
 * the HtcVad component. StartStreaming then launches the chunking coroutine and, under that VAD
 * setting, a second coroutine that pushes blocks into a MultiThreadQueue handed to the detector.
 * Update records when the write position last moved, and IsSpeaking uses this to treat a stalled
 * source as silence. ForceDumpAll flushes the queued chunks and the unchunked tail, then moves the
 * shared cursors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using VRPrototype.VoiceRecognition.Diagnostic;

namespace VRPrototype.VoiceRecognition.Utilities
{
    public class AudioResourceStreamingService : AudioStreamingService
    {
        /// <summary>
        /// Trim threshold: the oldest chunk is dropped only when more than 30 are queued, so at
        /// most 31 are held.
        /// </summary>
        private int queueLength = 30;
        /// <summary>
        /// Chunk length in seconds. Setup overwrites it with 0.05 under the HTCMultiMedia VAD
        /// setting and 0.5 otherwise.
        /// </summary>
        private float defaultChunkDuration = 0.5f;
        private Queue<AudioClip> audioClipChunks = new Queue<AudioClip>();


        // internal state
        private IAudioResource streamingResource;
        private bool isStreaming = false;
        /// <summary>
        /// Start sample of the next chunk in the resource buffer. It is shared between the chunking
        /// coroutine and ForceDumpAll.
        /// </summary>
        private int previousDumpPos = 0;
        /// <summary>
        /// Last write position seen by UpdateWritePosition. It is used only to detect whether the
        /// source is still advancing.
        /// </summary>
        private int previousWritePosition = 0;
        private int sampleStep = 0;
        private int nextDumpPosition = 0;


        // ====================================================  vad
        private IVad vadDetector = null;
        /// <summary>
        /// A new queue is created by each StartStreaming under HTCMultiMedia and given to the
        /// detector. It receives the blocks enqueued by PushVadDataCoroutine.
        /// </summary>
        private MultiThreadQueue<float[]> multiThreadQueue = null;
        /// <summary>
        /// Next sample index to be sliced into a VAD block. It is kept separate from
        /// previousDumpPos so VAD feeding and chunking advance independently.
        /// </summary>
        private int previousWriteVadDataPosition = 0;
        // ====================================================  vad



        // ====================================================  update silence
        private float lastWritePositionUpdateTime = 0;
        /// <summary>
        /// Seconds without write-position movement after which IsSpeaking returns false.
        /// </summary>
        private float updateSilenceThreshold = 0.5f;    // idle 0.5 sec -> sliece
        // ====================================================  update silence



        // ====================================================  setting
        private bool estimateSampleStep = true;
        /// <summary>
        /// Step in samples used instead of the estimate when estimateSampleStep is false. The
        /// two-argument Setup overwrites it.
        /// </summary>
        private int userDefineSampleStep = 25600;
        /// <summary>
        /// Number of chunks that IsChunkAvailable holds back. StartStreaming recomputes it.
        /// </summary>
        private int reserveChunk = 0;


        private Queue<AudioClip> reserveAudioClipChunks = new Queue<AudioClip>();
        // ====================================================  setting



        private void Update()
        {
            // Runs every frame while streaming, so lastWritePositionUpdateTime stays current even
            // when IsSpeaking is not being called.
            if (isStreaming)
            {
                UpdateWritePosition();
            }
        }

        private void UpdateWritePosition()
        {
            // A changed write position refreshes the timestamp. The stored position is then
            // updated either way, so the next call compares against this one. A resource must
            // already be bound by Setup.
            if (streamingResource.GetWritePosition() != previousWritePosition)
            {
                lastWritePositionUpdateTime = Time.realtimeSinceStartup;
            }
            previousWritePosition = streamingResource.GetWritePosition();
        }

        #region setup
        public bool Setup(IAudioResource audioResource)
        {
            // The resource and step cannot be swapped under a running coroutine, because both
            // coroutines read them on every pass.
            if (isStreaming)
            {
                Debug.Log("[AudioResourceStreamingService] fail assign StreamingQueueServices, service is running");
                return false;
            }

            streamingResource = audioResource;


            // set default chunk for google, if current solution is htc
            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                defaultChunkDuration = 0.05f;
            }
            else
            {
                defaultChunkDuration = 0.5f;
            }


            // estimate sample step
            float steps = Mathf.Min(
                    defaultChunkDuration,
                    streamingResource.GetLengthInSecs() / 2
                    );
            // The step in samples is min(chunk duration, half the resource length) times
            // frequency. Example: 0.05 s at 16000 Hz gives 800, and 0.5 s gives 8000. Once
            // estimateSampleStep has been cleared, the fixed step is used instead.
            if(estimateSampleStep)
            {
                sampleStep = GetChunkSampleStep(steps);
            }
            else
            {
                sampleStep = userDefineSampleStep;
            }


            // initial
            if (vadDetector == null)
            {
                // The detector component is added to this GameObject once and reused by later
                // Setup calls.
                vadDetector = gameObject.AddComponent<HtcVad>();

            }


            return true;
        }

        /// <summary>
        /// Same as Setup, but with a fixed step of sampleStepSetting samples. It clears
        /// estimateSampleStep permanently, so later calls to the one-argument Setup also keep the
        /// stored fixed step instead of estimating.
        /// </summary>
        public bool Setup(IAudioResource audioResource, int sampleStepSetting)
        {
            if (isStreaming)
            {
                Debug.Log("[AudioResourceStreamingService] fail assign StreamingQueueServices, service is running");
                return false;
            }


            // assign parameters
            streamingResource = audioResource;
            userDefineSampleStep = sampleStepSetting;
            estimateSampleStep = false;


            // set default chunk for google, if current solution is htc
            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                defaultChunkDuration = 0.05f;
            }
            else
            {
                defaultChunkDuration = 0.5f;
            }


            // estimate sample step
            float steps = Mathf.Min(
                    defaultChunkDuration,
                    streamingResource.GetLengthInSecs() / 2
                    );
            // This always takes the else branch, because estimateSampleStep was just cleared.
            if (estimateSampleStep)
            {
                sampleStep = GetChunkSampleStep(steps);
            }
            else
            {
                sampleStep = userDefineSampleStep;
            }


            // initial
            if (vadDetector == null)
            {
                vadDetector = gameObject.AddComponent<HtcVad>();

            }


            return true;
        }
        #endregion



        #region run time execution
        public override bool StartStreaming()
        {

            Debug.Log("[AudioResourceStreamingService][StartStreaming]");
            // Setup must have run first; without a bound resource there is nothing to stream.
            if (streamingResource == null)
            {
                Debug.Log("[AudioResourceStreamingService::StartStreamingQueue] streamingSource is null, abort...");
                return false;
            }

            // set reserve chunk
            reserveChunk = 0;
            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                if(sampleStep > 0)
                {
                    // Holds back frequency / sampleStep chunks, which is about one second of
                    // audio. Example: 16000 Hz / 800 = 20 chunks. A zero step leaves the reserve
                    // at 0.
                    reserveChunk = streamingResource.GetFrequency() / sampleStep;
                }


                // create thread queue
                multiThreadQueue = new MultiThreadQueue<float[]>();
                // The detector is initialized before the push coroutine starts, so it already has
                // its queue when the first blocks arrive.
                vadDetector.Initialize(streamingResource, multiThreadQueue);
                // VAD feeding starts at the current write head and ignores older audio in the
                // buffer.
                previousWriteVadDataPosition = streamingResource.GetWritePosition();
            }
            Debug.Log("[AudioResourceStreamingService::StartStreamingQueue] reserveChunk: " + reserveChunk.ToString());
        


            // internal states
            isStreaming = true;
            // Chunks left over from a previous run are discarded, so the new run starts with an
            // empty queue.
            if (audioClipChunks != null)
            {
                audioClipChunks.Clear();
            }
            StartCoroutine(StreamingChunkCoroutine());



            // start push vad data if vad solution is HTC
            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                // The push coroutine runs only under this VAD setting. Otherwise IsSpeaking uses
                // the amplitude check and no queue is created.
                StartCoroutine(PushVadDataCoroutine());
            }

            return true;
        }



        public override bool StopStreaming()
        {
            // Clearing the flag ends both coroutines' loops on their next pass.
            isStreaming = false;

            Debug.Log("[StopStreaming] audioClipChunks : " + audioClipChunks.Count.ToString());

            StopCoroutine(StreamingChunkCoroutine());

            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia)
            {
                StopCoroutine(PushVadDataCoroutine());
                // The queue and detector are disposed here. The next StartStreaming creates a new
                // queue and initializes the detector again.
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
        #endregion


        #region chunk access
        public override bool IsChunkAvailable()
        {
            // A chunk is reported only while more than reserveChunk are queued, which keeps
            // roughly the latest second in the queue. Example: a reserve of 20 needs 21 chunks.
            // Outside HTCMultiMedia the reserve is 0, so any chunk counts.
            if (audioClipChunks.Count > reserveChunk)
            {
                return true;
            }

            return false;
        }

        public override bool IsStreaming()
        {
            return isStreaming;
        }

        public override bool GetNextChunk(out AudioClip audioClip)
        {
            if (audioClipChunks.Count == 0)
            {
                audioClip = null;
                return false;
            }


            // Ignores the reserve, so a caller that does not check IsChunkAvailable can also drain
            // the held-back chunks.
            audioClip = audioClipChunks.Dequeue();
            return true;
        }
        #endregion


        #region vad
        public override bool IsSpeaking(int sampleWindow, float threshold)
        {
            // update current write position
            UpdateWritePosition();


            // check time difference
            if (Time.realtimeSinceStartup - lastWritePositionUpdateTime > updateSilenceThreshold)
            {
                return false;
            }


            // check condition
            if (!streamingResource.IsRunning())
            {
                return false;
            }
            int current_position = streamingResource.GetWritePosition();
            // A write position at or beyond the buffer length is treated as invalid.
            if (current_position >= streamingResource.GetSampleLength())
            {
                Debug.Log("[AudioResourceStreamingService::IsSpeaking] write position error, return false...");
                return false;
            }


            // check walkie talkie status
            if (SpeechToTextDiagnosticSetting.CurrentVadSolution == SpeechToTextDiagnosticSetting.VadSolution.HTCMultiMedia
                && vadDetector != null)
            {
                // Under HTCMultiMedia, when a detector is present, its verdict replaces the
                // amplitude test.
                return vadDetector.IsSpeaking();
            }
            else
            {
                // push value engine
                int start_write_pos = current_position - sampleWindow;
                // The window holds the sampleWindow samples ending at the write head, clamped to 0
                // instead of reaching back around the ring.
                if (start_write_pos < 0)
                {
                    start_write_pos = 0;
                }

                float[] waveForm = new float[sampleWindow];
                streamingResource.GetData(waveForm, start_write_pos);

                // Peak test: the larger of |min| and max is compared with threshold. Example:
                // samples from -0.3 to 0.2 give a peak of 0.3, which counts as speaking for a
                // threshold of 0.1.
                if (Mathf.Max(Mathf.Abs(Mathf.Min(waveForm)), Mathf.Max(waveForm)) < threshold)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion


        public override bool ForceDumpAll(out AudioClip audioClip)
        {
            if (!streamingResource.IsValid())
            {
                Debug.Log("[AudioResourceStreamingService::ForceDumpAll] resource buffer not available, return false...");

                audioClip = null;
                return false;
            }


            int currentWritePosition = streamingResource.GetWritePosition();
            if (currentWritePosition >= streamingResource.GetSampleLength())
            {
                Debug.Log("[AudioResourceStreamingService::ForceDumpAll] write position error, return false...");

                audioClip = null;
                return false;
            }


            // Pieces in play order: all queued chunks, including any held back by the reserve,
            // then the unchunked tail.
            List<AudioClip> output_clips = new List<AudioClip>();


            // dump all queued clips
            if (audioClipChunks.Count > 0)
            {
                output_clips.AddRange(audioClipChunks.ToArray());
                audioClipChunks.Clear();
            }


            // dump remaining audio
            if (currentWritePosition != previousDumpPos)
            {
                // The writer has wrapped, so the tail runs from previousDumpPos to the buffer end,
                // then from 0 to the write position. Example: length 32000, previousDumpPos 30000
                // and write position 1000 give 2000 plus 1000 samples.
                if (currentWritePosition < previousDumpPos)
                {
                    output_clips.Add(GetClipByPos(
                        previousDumpPos,
                        streamingResource.GetSampleLength() - previousDumpPos)
                        );

                    if (currentWritePosition > 0)
                    {
                        output_clips.Add(GetClipByPos(0, currentWritePosition));
                    }
                }
                else
                {
                    output_clips.Add(GetClipByPos(previousDumpPos, currentWritePosition - previousDumpPos));
                }
            }

            // Nothing was queued and no samples arrived, so the method reports failure with a null
            // clip.
            if (output_clips.Count == 0)
            {
                audioClip = null;
                return false;
            }


            audioClip = AudioUtil.Combine(output_clips.ToArray());
            // The cursors move to the write head, so the chunking coroutine continues from after
            // the flushed audio.
            previousDumpPos = currentWritePosition;
            nextDumpPosition = GetNextDumpPosition(
               previousDumpPos,
               sampleStep,
               streamingResource.GetSampleLength()
               );

            return true;
        }




        /// <summary>
        /// Copies length samples from fromPos through the resource's GetData into a new
        /// non-streamed clip with the resource's channel count and frequency.
        /// </summary>
        private AudioClip GetClipByPos(int fromPos, int length)
        {
            float[] dumpData = new float[length];
            streamingResource.GetData(dumpData, fromPos);

            AudioClip resultClip = AudioClip.Create(
                "Recording",
                length,
                streamingResource.GetChannels(),
                streamingResource.GetFrequency(),
                false
                );
            resultClip.SetData(dumpData, 0);
            return resultClip;
        }


        // ============================================   push vad data corutine
        private IEnumerator PushVadDataCoroutine()
        {
            Debug.Log("[AudioResourceStreamingService::PushVadDataCoroutine] corutine started");

            while (isStreaming)
            {

                // Uses the same validity rule as chunking: a write position at or past the sample
                // length stops streaming entirely.
                int currentWritePosition = streamingResource.GetWritePosition();
                if (currentWritePosition >= streamingResource.GetSampleLength())
                {
                    Debug.Log("[AudioResourceStreamingService::PushVadDataCoroutine] write position error.");
                    StopStreaming();
                    yield break;
                }



                if (currentWritePosition != previousWriteVadDataPosition)
                {
                    if (currentWritePosition < previousWriteVadDataPosition)
                    {
                        // The writer has wrapped. The code counts whole blocks in the samples from
                        // previousWriteVadDataPosition to the end, plus those up to and including
                        // the write position. Example: length 16000, previous 15900, write
                        // position 300 and block 160 give (100 + 301) / 160 = 2 blocks.
                        int period_count = (streamingResource.GetSampleLength() - previousWriteVadDataPosition + (currentWritePosition + 1)) / vadDetector.GetInputDataLength();

                        for (int i = 0; i < period_count; i++)
                        {
                            float[] input_data = new float[vadDetector.GetInputDataLength()];
                            streamingResource.GetData(input_data, previousWriteVadDataPosition);

                            multiThreadQueue.Enqueue(input_data);
                            previousWriteVadDataPosition += vadDetector.GetInputDataLength();
                            // The cursor wraps once around the buffer; in the example it goes
                            // 15900, then 60, then 220.
                            if (previousWriteVadDataPosition >= streamingResource.GetSampleLength())
                            {
                                previousWriteVadDataPosition -= streamingResource.GetSampleLength();
                            }
                        }
                    }
                    else if (currentWritePosition - previousWriteVadDataPosition >= vadDetector.GetInputDataLength())
                    {
                        // Only whole blocks are pushed, and the remainder waits for later frames.
                        // Example: previous 100, write position 500 and block 160 push 2 blocks
                        // and leave the cursor at 420.
                        int period_count = (currentWritePosition - previousWriteVadDataPosition) / vadDetector.GetInputDataLength();

                        for (int i = 0; i < period_count; i++)
                        {
                            float[] input_data = new float[vadDetector.GetInputDataLength()];
                            streamingResource.GetData(input_data, previousWriteVadDataPosition);

                            multiThreadQueue.Enqueue(input_data);
                            // No wrap is needed here, because the pushed blocks end at or before
                            // the write position, which is below the buffer length.
                            previousWriteVadDataPosition += vadDetector.GetInputDataLength();
                        }
                    }
                }


                



                // Yields every frame, so at most one catch-up batch is pushed per frame.
                yield return null;
            }

            Debug.Log("[AudioResourceStreamingService::PushVadDataCoroutine] corutine stopped");
        }
        // ============================================   push vad data corutine




        private IEnumerator StreamingChunkCoroutine()
        {
            int currentWritePosition = 0;


            // estimate next dump position
            nextDumpPosition = 0;
            // Chunking begins at the current write head, so earlier buffer contents are never
            // queued.
            previousDumpPos = streamingResource.GetWritePosition();

            nextDumpPosition = GetNextDumpPosition(
                    previousDumpPos,
                    sampleStep,
                    streamingResource.GetSampleLength()
                    );

            Debug.Log("[AudioResourceStreamingService::StreamingChunkCoroutine] corutine started, sampleStep: " + sampleStep.ToString());

            while (isStreaming)
            {
                currentWritePosition = streamingResource.GetWritePosition();
                if (currentWritePosition >= streamingResource.GetSampleLength())
                {
                    Debug.Log("[AudioResourceStreamingService::StreamingChunkCoroutine] write position error.");
                    StopStreaming();
                    yield break;
                }


                // ================================================1
                if (nextDumpPosition >= previousDumpPos
                    && currentWritePosition >= nextDumpPosition)
                {
                    // Contiguous case: the chunk end has not wrapped and the write head has
                    // reached it. No yield follows, so several ready chunks are produced in one
                    // frame when catching up.
                    AudioClip dumpClip = GetClipByPos(previousDumpPos, nextDumpPosition - previousDumpPos);
                    if (audioClipChunks.Count > queueLength)
                    {
                        // remove the oldest one of the queue
                        audioClipChunks.Dequeue();
                    }
                    audioClipChunks.Enqueue(dumpClip);


                    // update next step position
                    previousDumpPos = nextDumpPosition;
                    nextDumpPosition = GetNextDumpPosition(
                        previousDumpPos,
                        sampleStep,
                        streamingResource.GetSampleLength()
                        );
                }
                // ================================================1





                // ================================================2
                else if (nextDumpPosition < previousDumpPos
                    && currentWritePosition < previousDumpPos
                    && currentWritePosition >= nextDumpPosition
                    )
                {
                    // warp around, need to combine two parts
                    AudioClip part01 = GetClipByPos(previousDumpPos,
                        streamingResource.GetSampleLength()- previousDumpPos
                        );

                    // Wrapped case: the chunk spans the buffer end and the writer has passed its
                    // end point. part01 holds the tail from previousDumpPos to the buffer end, and
                    // the queue is trimmed first as in the contiguous case.
                    if (audioClipChunks.Count > queueLength)
                    {
                        // remove the oldest one of the queue
                        audioClipChunks.Dequeue();
                    }

                    // combine with the segment from head
                    if (nextDumpPosition > 0)
                    {
                        // The head piece from 0 to nextDumpPosition completes the chunk. Example:
                        // length 16000, previousDumpPos 15600 and step 800 give 400 plus 400
                        // samples.
                        AudioClip part02 = GetClipByPos(0, nextDumpPosition);
                        AudioClip dumpClip = AudioUtil.Combine(new AudioClip[] { part01, part02 });
                        audioClipChunks.Enqueue(dumpClip);
                    }
                    else
                    {
                        // nextDumpPosition == 0
                        audioClipChunks.Enqueue(part01);
                    }


                    // update next step position
                    previousDumpPos = nextDumpPosition;
                    nextDumpPosition = GetNextDumpPosition(
                        previousDumpPos,
                        sampleStep,
                        streamingResource.GetSampleLength()
                        );
                }
                // ================================================2
                else
                {
                    // wait for next iteration
                    yield return null;
                }

            }

            Debug.Log("[AudioResourceStreamingService::StreamingChunkCoroutine] corutine stopped");
        }


        private int GetChunkSampleStep(float duration)
        {
            // Converts seconds to samples, rounding down. Example: 0.05 s × 16000 Hz = 800.
            return Mathf.FloorToInt(duration * streamingResource.GetFrequency());
        }

        /// <summary>
        /// Advances a cursor and wraps it once. Example: 15600 + 800 in a 16000-sample buffer gives
        /// 400. One subtraction is enough while steps does not exceed length, which the estimated
        /// step's half-length cap ensures.
        /// </summary>
        private int GetNextDumpPosition(int current, int steps, int length)
        {
            int next = current + steps;
            if (next >= length)
            {
                next -= length;
            }
            return next;
        }
    }
}
