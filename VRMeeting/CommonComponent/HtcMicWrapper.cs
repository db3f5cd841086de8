/*
 * Feeds the voice recorder from a looping microphone clip by keeping its own read position and
 * comparing it with the microphone's write position. For the default or managed device it borrows
 * MicrophoneRecordingManager's clip and write position. Otherwise it starts its own one-second
 * looping recording. Read only hands out whole buffers, and Dispose stops only a recording this
 * object started itself.
 */
using CommonComponent.MicrophoneRecording;
using Photon.Voice;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Custom microphone input of the voice recorder: reads the Unity microphone's looping clip frame by frame, from
    /// where it is written when the input opens. The microphone is one device: on the program's device the program's
    /// recording (MicrophoneRecordingManager) is shared instead of starting another over it.
    /// </summary>
    public class HtcMicWrapper : IAudioReader<float>
    {
        private readonly string device;
        private readonly AudioClip micClip;
        private int readPosition = 0;
        private readonly bool shared;

        public HtcMicWrapper(string device, int suggestedFrequency, object logger)
        {
            this.device = device;
            // An empty or null device name also selects the shared recording.
            if (string.IsNullOrEmpty(device) || device == MicrophoneRecordingManager.MicrophoneDeviceName)
            {
                MicrophoneRecordingManager.StartRecording();
                micClip = MicrophoneRecordingManager.GetRecordedClip();
                // Sharing happens only if the manager actually produced a clip; otherwise the code
                // falls through to starting its own recording.
                shared = micClip != null;
            }
            if (!shared)
            {
                // Own clip: one second long, looping, at the suggested frequency, so its sample
                // count equals that frequency.
                micClip = Microphone.Start(device, true, 1, suggestedFrequency);
            }
            else
            {
                // Starting at the current write position skips audio recorded before this reader
                // existed. The own-clip case starts at 0.
                readPosition = MicrophoneRecordingManager.GetWritingPositionInSamples();
            }
            if (micClip == null)
            {
                // Error stays null on success, and SamplingRate and Channels then report 0.
                Error = "[HtcMicWrapper] microphone can not start: " + device;
                Debug.LogError(Error);
            }
        }

        public int SamplingRate
        {
            get { return micClip != null ? micClip.frequency : 0; }
        }

        public int Channels
        {
            get { return micClip != null ? micClip.channels : 0; }
        }

        public string Error { get; private set; }

        public bool Read(float[] buffer)
        {
            if (micClip == null)
            {
                return false;
            }

            int writePosition = shared ? MicrophoneRecordingManager.GetWritingPositionInSamples() : Microphone.GetPosition(device);
            // The positions are in frames. If the writer has wrapped, the difference is negative
            // and is corrected by the clip length. For example, with 16000 samples, read at 15900
            // and write at 100: -15800 + 16000 = 200 frames available.
            int available = writePosition - readPosition;
            if (available < 0)
            {
                available += micClip.samples;
            }
            // The buffer holds interleaved samples, so frames = length / channels; a 960-float
            // stereo buffer needs 480 frames. Too few frames returns false, and nothing is
            // consumed.
            if (available < buffer.Length / micClip.channels)
            {
                return false;
            }

            micClip.GetData(buffer, readPosition);
            // Advances by the frames read and wraps modulo the clip length, so the position stays
            // in range.
            readPosition = (readPosition + buffer.Length / micClip.channels) % micClip.samples;
            return true;
        }

        public void Dispose()
        {
            // A shared recording belongs to MicrophoneRecordingManager, so it is left running.
            if (shared)
            {
                return;
            }
            Microphone.End(device);
        }
    }
}
