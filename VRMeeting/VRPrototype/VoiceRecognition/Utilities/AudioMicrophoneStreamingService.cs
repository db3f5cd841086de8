/*
 * Cuts the live microphone recording held by AudioRecordingManager into fixed-length AudioClip
 * chunks and hands them out one at a time. StartStreaming first checks that recording is running,
 * then launches a coroutine. The coroutine watches the recorder's write position and copies each
 * completed step of samples from the looping recorded clip into a queue, which GetNextChunk drains
 * oldest first. ForceDumpAll flushes the queue and the not-yet-chunked tail into one clip. It then
 * moves the shared previousDumpPos/nextDumpPosition cursors so the coroutine resumes after the
 * flushed audio. IsSpeaking is a separate peak-amplitude check over the most recent samples.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    public class AudioMicrophoneStreamingService : AudioStreamingService
    {
        /// <summary>
        /// Target chunk length in seconds. The coroutine caps it at half the recorded clip's length
        /// before converting it to samples.
        /// </summary>
        private float defaultChunkDuration = 0.5f;
        /// <summary>
        /// Trim threshold for the queue. The oldest chunk is dropped before an enqueue only when
        /// more than this many are held, so the queue peaks at 31 entries.
        /// </summary>
        private int queueLength = 30;
        private Queue<AudioClip> audioClipChunks = new Queue<AudioClip>();

        // internal status
        private bool isStreaming = false;
        /// <summary>
        /// Sample index in the recorded clip where the next chunk begins. It is shared with
        /// ForceDumpAll, which moves it when flushing.
        /// </summary>
        private int previousDumpPos = 0;
        /// <summary>
        /// Sample index where the pending chunk ends. It is always previousDumpPos plus sampleStep,
        /// wrapped once around the clip length.
        /// </summary>
        private int nextDumpPosition = 0;
        /// <summary>
        /// Chunk length in samples. It is set only when the coroutine starts, so it stays 0 until
        /// StartStreaming has run.
        /// </summary>
        private int sampleStep = 0;

        public override bool StartStreaming()
        {
            // Streaming reads samples straight from the recorded clip, so it refuses to start
            // without an active recording.
            if (!AudioRecordingManager.Instance.IsRecording())
            {
                Debug.Log("[AudioMicrophoneStreamingService::StartStreamingQueue] recording manager is not started, abort...");
                return false;
            }

            isStreaming = true;
            // The flag is set before the coroutine starts because the coroutine's loop exits as
            // soon as isStreaming is false.
            StartCoroutine(StreamingChunkCoroutine());
            return true;
        }

        public override bool StopStreaming()
        {
            // Only clears the flag. The coroutine notices it on its next pass and ends, and
            // already queued chunks stay in the queue.
            isStreaming = false;
            return true;
        }

        public override bool IsChunkAvailable()
        {
            if (audioClipChunks.Count > 0)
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


            audioClip = audioClipChunks.Dequeue();
            return true;
        }

        public override bool IsSpeaking(int sampleWindow, float threshold)
        {
            if (!AudioRecordingManager.Instance.IsRecording())
            {
                Debug.Log("IsSpeaking() : recording manager is not started, abort...");
                return false;
            }


            int currentWritePosition = AudioRecordingManager.Instance.GetWritingPositionInSamples();

            // A write position beyond the clip's sample count is taken as a disconnected
            // microphone.
            if (currentWritePosition > AudioRecordingManager.Instance.GetRecordedClip().samples )
            {
                Debug.Log("IsSpeaking() fail : Microphone disconnected.");
                return false;
            }


            // The window covers the sampleWindow samples just before the write head. Near the
            // start of the clip it is clamped to 0 instead of reaching back around to the clip's
            // end.
            int start_write_pos = currentWritePosition - sampleWindow;
            if (start_write_pos < 0)
            {
                start_write_pos = 0;
            }

            float[] waveForm = new float[sampleWindow];
            AudioRecordingManager.Instance.GetRecordedClip().GetData(waveForm, start_write_pos);

            // Peak amplitude test: the larger of |min| and max must reach threshold. Example:
            // samples from -0.3 to 0.2 give a peak of 0.3, so a threshold of 0.1 counts as
            // speaking and 0.4 does not.
            if (Mathf.Max(Mathf.Abs(Mathf.Min(waveForm)), Mathf.Max(waveForm)) < threshold)
            {
                return false;
            }

            return true;
        }

        public override bool ForceDumpAll(out AudioClip audioClip)
        {
            if (!AudioRecordingManager.Instance.IsRecording())
            {
                Debug.Log("ForceDumpChunk() fail : recording not running");
                audioClip = null;
                return false;
            }


            int currentWritePosition = AudioRecordingManager.Instance.GetWritingPositionInSamples();
            if (currentWritePosition > AudioRecordingManager.Instance.GetRecordedClip().samples)
            {
                Debug.Log("ForceDumpChunk() fail : Microphone disconnected.");
                audioClip = null;
                return false;
            }


            // Pieces are collected in play order: queued chunks first, then the unchunked tail.
            List<AudioClip> output_clips = new List<AudioClip>();


            // dump all queued clips
            if (IsChunkAvailable())
            {
                output_clips.AddRange(audioClipChunks.ToArray());
                audioClipChunks.Clear();
            }


            // dump remaining audio
            if (currentWritePosition != previousDumpPos)
            {
                // The write head is behind the last dump point, so the recorder has wrapped. The
                // tail runs from previousDumpPos to the clip end, then from 0 to the write head.
                // Example: a 44100-sample clip with previousDumpPos 40000 and write position 3000
                // gives 4100 plus 3000 samples.
                if (currentWritePosition < previousDumpPos)
                {
                    output_clips.Add(GetClipByPos(
                        previousDumpPos,
                        AudioRecordingManager.Instance.GetRecordedClip().samples - previousDumpPos)
                        );

                    // The head piece is skipped when the write head sits exactly at 0, since it
                    // would hold no samples.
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

            // Nothing was queued and no samples arrived since the last dump, so the method reports
            // failure with a null clip.
            if (output_clips.Count == 0)
            {
                audioClip = null;
                return false;
            }


            audioClip = AudioUtil.Combine(output_clips.ToArray());
            // Moving the shared cursor to the write head makes the coroutine's next chunk start
            // right after the flushed audio, so no samples are delivered twice.
            previousDumpPos = currentWritePosition;
            nextDumpPosition = GetNextDumpPosition(
               previousDumpPos,
               sampleStep,
               AudioRecordingManager.Instance.GetRecordedClip().samples
               );

            return true;
        }


        

        /// <summary>
        /// Copies length samples starting at fromPos out of the recorded clip into a new
        /// non-streamed clip with the same channel count and frequency. Callers compute length from
        /// the differences between cursors.
        /// </summary>
        private AudioClip GetClipByPos(int fromPos, int length)
        {
            float[] dumpData = new float[length];
            AudioRecordingManager.Instance.GetRecordedClip().GetData(dumpData, fromPos);

            AudioClip resultClip = AudioClip.Create(
                "Recording",
                length,
                AudioRecordingManager.Instance.GetRecordedClip().channels,
                AudioRecordingManager.Instance.GetRecordedClip().frequency,
                false
                );
            resultClip.SetData(dumpData, 0);
            return resultClip;
        }


        private IEnumerator StreamingChunkCoroutine()
        {
            int currentWritePosition = 0;
            // Chunk duration is limited to half the clip, so a step is shorter than the ring and
            // GetNextDumpPosition's single wrap is enough. Example: 0.5 s at 16000 Hz gives a
            // sampleStep of 8000. A 0.6 s clip would cap it at 0.3 s, which is 4800 samples.
            float estimateSampleStepDuration = Mathf.Min(
                defaultChunkDuration,
                AudioRecordingManager.Instance.GetRecordedClip().length / 2
                );
            sampleStep = GetChunkSampleStep(estimateSampleStepDuration);


            // estimate next dump position
            previousDumpPos = AudioRecordingManager.Instance.GetWritingPositionInSamples();
            nextDumpPosition = GetNextDumpPosition(
                    previousDumpPos,
                    sampleStep,
                    AudioRecordingManager.Instance.GetRecordedClip().samples
                    );

            Debug.Log("StreamingChunkCoroutine() : started, sampleStep: " + sampleStep.ToString());

            while (isStreaming)
            {
                
                // If recording stops or the microphone drops out, streaming ends through
                // StopStreaming, so IsStreaming reports false afterwards.
                if (!AudioRecordingManager.Instance.IsRecording())
                {
                    Debug.Log("StreamingChunkCoroutine() : recording manager stopped, abort streaming queue");
                    StopStreaming();
                    yield break;
                }


                currentWritePosition = AudioRecordingManager.Instance.GetWritingPositionInSamples();
                if (currentWritePosition > AudioRecordingManager.Instance.GetRecordedClip().samples)
                {
                    Debug.Log("StreamingChunkCoroutine() : Microphone disconnected.");
                    StopStreaming();
                    yield break;
                }


                // ================================================1
                if (nextDumpPosition >= previousDumpPos
                    && currentWritePosition >= nextDumpPosition)
                {
                    // Contiguous case: the pending chunk does not cross the clip end and the write
                    // head has reached its end, so one copy is enough. The loop does not yield
                    // after producing a chunk, so several ready chunks are caught up within one
                    // frame.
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
                        AudioRecordingManager.Instance.GetRecordedClip().samples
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
                        AudioRecordingManager.Instance.GetRecordedClip().samples - previousDumpPos
                        );

                    // Wrapped case: the pending chunk spans the clip end and the writer has
                    // wrapped past the chunk's end point. part01 holds the tail from
                    // previousDumpPos to the clip end, and the queue is trimmed first as in the
                    // contiguous case.
                    if (audioClipChunks.Count > queueLength)
                    {
                        // remove the oldest one of the queue
                        audioClipChunks.Dequeue();
                    }

                    // combine with the segment from head
                    if (nextDumpPosition > 0)
                    {
                        // The head piece from 0 to nextDumpPosition completes the chunk. Example:
                        // a 44100-sample clip with previousDumpPos 40000 and step 8000 gives a
                        // 4100-sample tail plus a 3900-sample head.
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
                        AudioRecordingManager.Instance.GetRecordedClip().samples
                        );
                }
                // ================================================2
                else
                {
                    // wait for next iteration
                    yield return null;
                }

            }

            Debug.Log("StreamingChunkCoroutine() : stopped");

        }


        private int GetChunkSampleStep(float duration)
        {
            // Converts seconds to samples, rounding down. Example: 0.5 s × 44100 Hz = 22050.
            return Mathf.FloorToInt(duration * AudioRecordingManager.Instance.GetRecordedClip().frequency);
        }

        /// <summary>
        /// Advances a cursor by steps and wraps it once around a buffer of the given length.
        /// Example: current 40000, steps 8000 and length 44100 give 3900. One subtraction is enough
        /// only while steps is no larger than length.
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
