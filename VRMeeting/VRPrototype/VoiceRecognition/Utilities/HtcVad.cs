/*
 * Detects voice activity on a background thread. Callers enqueue blocks of GetInputDataLength
 * samples, the worker runs each block through libvad.VAD, and the latest verdict sits in a
 * volatile flag that IsSpeaking reads. The queue given to Initialize is owned from then on and is
 * disposed by Dispose.
 */
using System.Threading;
using UnityEngine;
using libvad;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// HTC multimedia voice activity detection: runs libvad.VAD on a worker thread over the blocks pushed into the queue.
    /// </summary>
    public class HtcVad : MonoBehaviour, IVad
    {
        // one VAD step per 10 ms of audio
        private const float hopDurationInSecs = 0.01f;

        private int inputDataLength = 160;
        private VAD vad = null;
        private MultiThreadQueue<float[]> inputQueue = null;
        private Thread vadThread = null;
        private volatile bool isRunning = false;
        private volatile bool isSpeaking = false;

        public void Initialize(IAudioResource audioResource, MultiThreadQueue<float[]> queue)
        {
            // Stops any earlier worker and disposes its queue first.
            Dispose();

            int frequency = audioResource.GetFrequency();
            // One block per 10 ms: 16000 Hz gives 160 samples and 48000 Hz gives 480, never fewer
            // than 1.
            inputDataLength = Mathf.Max(1, Mathf.FloorToInt(frequency * hopDurationInSecs));
            vad = new VAD(frequency, inputDataLength);
            inputQueue = queue;
            isSpeaking = false;
            isRunning = true;

            vadThread = new Thread(VadThreadLoop);
            vadThread.IsBackground = true;
            vadThread.Name = "HtcVad";
            vadThread.Start();
            Debug.Log("[HtcVad][Initialize] frequency: " + frequency + ", input length: " + inputDataLength);
        }

        public int GetInputDataLength()
        {
            return inputDataLength;
        }

        public bool IsSpeaking()
        {
            return isSpeaking;
        }

        public void Dispose()
        {
            isRunning = false;
            if (inputQueue != null)
            {
                inputQueue.Dispose();
                inputQueue = null;
            }
            if (vadThread != null)
            {
                // Waits at most one second. The disposed queue wakes the worker, which exits after
                // any block in progress, or within its 100 ms dequeue timeout.
                vadThread.Join(1000);
                vadThread = null;
            }
            isSpeaking = false;
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private void VadThreadLoop()
        {
            // The local copies keep the loop on the objects it started with after Dispose nulls
            // the fields.
            MultiThreadQueue<float[]> queue = inputQueue;
            VAD detector = vad;
            while (isRunning && !queue.IsDisposed)
            {
                float[] samples;
                if (queue.TryDequeue(out samples, 100))
                {
                    bool result = detector.Do(samples);
                    // Drops a verdict that arrives after Dispose, so IsSpeaking stays false.
                    if (isRunning)
                    {
                        isSpeaking = result;
                    }
                }
            }
        }
    }
}
