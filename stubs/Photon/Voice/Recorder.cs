// Stand-in for Photon Voice's Photon.Voice.Unity.Recorder (captures the microphone and transmits it to the voice
// room): keeps its settings and recording state. While it records in a voice room with other players it reads its
// source (the input factory's reader, or the Unity microphone) in 20 ms frames; with voice detection on (the project
// sets its threshold), a frame whose peak level passes VoiceDetectionThreshold is voice, and the recorder transmits
// while it hears voice and for 500 ms after (unless TransmitEnabled is off), through the voice connection it is the
// primary recorder of. Frames are sent as samples, not encoded.
using System;
using UnityEngine;

namespace Photon.Voice.Unity
{
    public class Recorder : MonoBehaviour
    {
        public enum InputSourceType
        {
            Microphone,
            AudioClip,
            Factory
        }

        public enum MicType
        {
            Unity,
            Photon
        }

        private InputSourceType sourceType = InputSourceType.Microphone;
        private MicType microphoneType = MicType.Unity;
        private string unityMicrophoneDevice;
        private object userData;
        private IAudioReader<float> input;
        private bool inputFailed;
        private float[] frame;
        private long samplesSinceVoice = long.MaxValue / 2;

        private const int FrameMilliseconds = 20;
        private const int ActivityDelayMilliseconds = 500;

        /// <summary>The voice connection this recorder is the primary recorder of.</summary>
        internal VoiceConnection connection;

        /// <summary>Counts the voice's (re)starts: the others get the voice anew after each.</summary>
        internal int generation;

        /// <summary>What the others get with the voice (the voice object's view id, set by PhotonVoiceView).</summary>
        internal object UserData
        {
            get { return userData; }
            set { if (!Equals(userData, value)) { userData = value; generation++; } }
        }

        public bool TransmitEnabled { get; set; } = true;
        public float VoiceDetectionThreshold { get; set; } = 0.01f;
        public byte InterestGroup { get; set; }
        public Func<IAudioDesc> InputFactory { get; set; }
        public bool IsRecording { get; private set; }

        /// <summary>True when a source setting changed while recording: the new source is used after a restart.</summary>
        public bool RequiresRestart { get; private set; }

        public InputSourceType SourceType
        {
            get { return sourceType; }
            set { if (sourceType != value) { sourceType = value; RequiresRestart = IsRecording; } }
        }

        public MicType MicrophoneType
        {
            get { return microphoneType; }
            set { if (microphoneType != value) { microphoneType = value; RequiresRestart = IsRecording; } }
        }

        public string UnityMicrophoneDevice
        {
            get { return unityMicrophoneDevice; }
            set { if (unityMicrophoneDevice != value) { unityMicrophoneDevice = value; RequiresRestart = IsRecording; } }
        }

        public void StartRecording()
        {
            IsRecording = true;
            RequiresRestart = false;
            generation++;
        }

        public void StopRecording()
        {
            IsRecording = false;
            RequiresRestart = false;
            CloseInput();
        }

        public void RestartRecording(bool force)
        {
            if (force || RequiresRestart || IsRecording)
            {
                StopRecording();
                StartRecording();
            }
        }

        public bool ResetLocalAudio()
        {
            if (!IsRecording)
            {
                return false;
            }
            RestartRecording(true);
            return true;
        }

        private void Update()
        {
            if (!IsRecording || connection == null || !connection.HasListeners)
            {
                CloseInput();
                return;
            }
            if (input == null && !OpenInput())
            {
                return;
            }
            while (input.Read(frame))
            {
                float peak = 0f;
                foreach (float sample in frame)
                {
                    peak = Math.Max(peak, Math.Abs(sample));
                }
                samplesSinceVoice = peak > VoiceDetectionThreshold ? 0 : samplesSinceVoice + frame.Length / input.Channels;
                bool voiceHeard = samplesSinceVoice < (long)input.SamplingRate * ActivityDelayMilliseconds / 1000;
                if (TransmitEnabled && voiceHeard)
                {
                    connection.SendFrame(frame, input.SamplingRate, input.Channels, InterestGroup);
                }
            }
        }

        private bool OpenInput()
        {
            if (inputFailed)
            {
                return false;
            }
            input = SourceType == InputSourceType.Factory
                ? (InputFactory != null ? InputFactory() as IAudioReader<float> : null)
                : new MicWrapper(UnityMicrophoneDevice, 16000);
            if (input == null || input.Error != null || input.SamplingRate <= 0 || input.Channels <= 0)
            {
                Debug.LogError("[Recorder] the audio source can not be read: " + (input != null ? input.Error : SourceType.ToString()));
                CloseInput();
                inputFailed = true;
                return false;
            }
            frame = new float[input.SamplingRate * FrameMilliseconds / 1000 * input.Channels];
            samplesSinceVoice = long.MaxValue / 2;
            return true;
        }

        private void CloseInput()
        {
            inputFailed = false;
            if (input != null)
            {
                input.Dispose();
                input = null;
            }
        }
    }
}
