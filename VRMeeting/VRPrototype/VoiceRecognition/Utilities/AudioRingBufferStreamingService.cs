/*
 * Chunks audio from an AudioRingBuffer into a queue of AudioClips, each one fixed 25600-sample
 * step long. StreamingSource must be assigned before StartStreaming, which launches a coroutine.
 * The coroutine follows the buffer's WritePosition and copies out each completed step, joining
 * tail and head when a step crosses the buffer end. Update and IsSpeaking both track when the
 * write position last moved, so a stalled buffer reads as silence. ForceDumpAll flushes the queue
 * and the unchunked tail, then moves the shared cursors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    public class AudioRingBufferStreamingService : AudioStreamingService
    {


        /// <summary>
        /// The oldest chunk is dropped only when more than 30 are queued, so up to 31 are held.
        /// </summary>
        private int queueLength = 30;
        private Queue<AudioClip> audioClipChunks = new Queue<AudioClip>();


        // service settings
        private AudioRingBuffer streamingSource;

        // internal state
        private bool isStreaming = false; // flag to control coroutine exeuction
        /// <summary>
        /// Start sample of the next chunk. It is shared by the coroutine and ForceDumpAll.
        /// </summary>
        private int previousDumpPos = 0;
        /// <summary>
        /// Last write position seen. It is used only to notice whether the buffer is still
        /// advancing.
        /// </summary>
        private int previousWritePosition = 0;
        private float lastWritePositionUpdateTime = 0;
        private int nextDumpPosition = 0;

        /// <summary>
        /// Must be set before StartStreaming, which refuses to start without it.
        /// </summary>
        public AudioRingBuffer StreamingSource
        {
            get { return streamingSource; }
            set { streamingSource = value; }
        }


        // ====================================================  update silence
        [SerializeField]
        private float updateSilenceThreshold = 0.5f;    // idle 0.5 sec -> sliece
                                                        // ====================================================  update silence


        // ====================================================  setting
        private int sampleStep = 25600;
                                             // ====================================================  setting



        private void Update()
        {
            // Tracking the write position every frame while streaming keeps
            // lastWritePositionUpdateTime current between IsSpeaking calls.
            if (isStreaming)
            {
                if (streamingSource.Buffer.WritePosition != previousWritePosition)
                {
                    lastWritePositionUpdateTime = Time.realtimeSinceStartup;
                }
                previousWritePosition = streamingSource.Buffer.WritePosition;
            }
        }


        public override bool StartStreaming()
        {
            if (streamingSource == null)
            {
                Debug.Log("[AudioSourceStreamingService::StartStreamingQueue] streamingSource is null, abort...");
                return false;
            }

            // The flag is set before launching, because the coroutine loop exits once it is false.
            isStreaming = true;
            StartCoroutine(StreamingChunkCoroutine());
            return true;
        }

        public override bool StopStreaming()
        {
            // Only clears the flag. The coroutine ends on its next pass, and queued chunks stay
            // available.
            isStreaming = false;
            return true;
        }

        public override bool IsChunkAvailable()
        {
            if (audioClipChunks.Count != 0)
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
            // check silence
            if (streamingSource.Buffer.WritePosition != previousWritePosition)
            {
                // Repeats Update's stall tracking, so the check is current even if Update has not
                // run this frame.
                lastWritePositionUpdateTime = Time.realtimeSinceStartup;
            }
            previousWritePosition = streamingSource.Buffer.WritePosition;
            // No write-position movement for more than updateSilenceThreshold seconds counts as
            // silence.
            if (Time.realtimeSinceStartup - lastWritePositionUpdateTime > updateSilenceThreshold)
            {
                return false;
            }

            
            // evaluate sound
            int currentWritePosition = streamingSource.Buffer.WritePosition;

            // A position at or past Capacity is taken as a disconnected microphone.
            if (currentWritePosition >= streamingSource.Buffer.Capacity )
            {
                Debug.Log("IsSpeaking() fail : Microphone disconnected.");
                return false;
            }


            // The window holds the sampleWindow samples before the write head, clamped at 0 rather
            // than wrapping back to the buffer end.
            int start_write_pos = currentWritePosition - sampleWindow;
            if (start_write_pos < 0)
            {
                start_write_pos = 0;
            }

            float[] waveForm = new float[sampleWindow];
            streamingSource.Buffer.GetData(waveForm, start_write_pos);

            // Peak amplitude test. Example: samples from -0.3 to 0.2 give a peak of 0.3, which
            // passes a threshold of 0.1.
            if (Mathf.Max(Mathf.Abs(Mathf.Min(waveForm)), Mathf.Max(waveForm)) < threshold)
            {
                return false;
            }

            return true;
        }

        public override bool ForceDumpAll(out AudioClip audioClip)
        {
            int currentWritePosition = streamingSource.Buffer.WritePosition;
            if (currentWritePosition >= streamingSource.Buffer.Capacity)
            {
                Debug.Log("ForceDumpChunk() fail : Microphone disconnected.");
                audioClip = null;
                return false;
            }


            // Pieces in play order: queued chunks, then the samples written since previousDumpPos.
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
                // The writer has wrapped, so the tail runs to Capacity and then the head runs from
                // 0. Example: capacity 48000, previousDumpPos 40000 and write position 5000 give
                // 8000 plus 5000 samples.
                if (currentWritePosition < previousDumpPos)
                {
                    output_clips.Add(GetClipByPos(
                        previousDumpPos,
                        streamingSource.Buffer.Capacity - previousDumpPos)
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

            // Nothing was queued and nothing new was written, so the method reports failure with a
            // null clip.
            if (output_clips.Count == 0)
            {
                audioClip = null;
                return false;
            }


            audioClip = AudioUtil.Combine(output_clips.ToArray());
            // The cursors jump to the write head, so the coroutine resumes after the flushed
            // audio.
            previousDumpPos = currentWritePosition;
            nextDumpPosition = GetNextDumpPosition(
               previousDumpPos,
               sampleStep,
               StreamingSource.Buffer.Capacity
               );

            return true;
        }




        /// <summary>
        /// Copies length samples from fromPos in the ring buffer into a new non-streamed clip with
        /// the source's channel count and frequency.
        /// </summary>
        private AudioClip GetClipByPos(int fromPos, int length)
        {
            float[] dumpData = new float[length];
            streamingSource.Buffer.GetData(dumpData, fromPos);

            AudioClip resultClip = AudioClip.Create(
                "Recording",
                length,
                streamingSource.Channel,
                streamingSource.Frequency,
                false
                );
            resultClip.SetData(dumpData, 0);
            return resultClip;
        }


        private IEnumerator StreamingChunkCoroutine()
        {
            int currentWritePosition = 0;

            // The step is reset to the fixed 25600 samples on every start.
            sampleStep = 25600;

            // estimate next dump position
            nextDumpPosition = 0;
            // Chunking begins at the current write head, so older buffer contents are never
            // queued.
            previousDumpPos = streamingSource.Buffer.WritePosition;

            nextDumpPosition = GetNextDumpPosition(
                    previousDumpPos,
                    sampleStep,
                    StreamingSource.Buffer.Capacity
                    );

            Debug.Log("StreamingChunkCoroutine() : started, sampleStep: " + sampleStep.ToString());

            while (isStreaming)
            {

                currentWritePosition = streamingSource.Buffer.WritePosition;
                if (currentWritePosition >= streamingSource.Buffer.Capacity)
                {
                    Debug.Log("StreamingChunkCoroutine() : Microphone disconnected.");
                    StopStreaming();
                    yield break;
                }


                // ================================================1
                if (nextDumpPosition >= previousDumpPos
                    && currentWritePosition >= nextDumpPosition)
                {
                    // Contiguous case: the chunk does not cross the buffer end and the writer has
                    // reached its end. No yield follows a chunk, so a backlog is drained within
                    // one frame.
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
                        StreamingSource.Buffer.Capacity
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
                        streamingSource.Buffer.Capacity- previousDumpPos
                        );

                    // Wrapped case: part01 holds the Capacity - previousDumpPos tail samples, and
                    // the queue is trimmed first as in the contiguous case.
                    if (audioClipChunks.Count > queueLength)
                    {
                        // remove the oldest one of the queue
                        audioClipChunks.Dequeue();
                    }

                    // combine with the segment from head
                    if (nextDumpPosition > 0)
                    {
                        // The head piece completes the step. Example: capacity 48000 and
                        // previousDumpPos 40000 give an 8000-sample tail plus a 17600-sample head,
                        // which is 25600 samples.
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
                        StreamingSource.Buffer.Capacity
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
            // Converts seconds to samples using the source frequency, rounding down.
            return Mathf.FloorToInt(duration * streamingSource.Frequency);
        }

        private int GetNextDumpPosition(int current, int steps, int length)
        {
            // Advances by steps and wraps once. Example: 40000 + 25600 in a 48000-sample buffer
            // gives 17600.
            int next = current + steps;
            if (next >= length)
            {
                next -= length;
            }
            return next;
        }
    }



}
