// Stand-in for Photon Voice's Photon.Voice.Unity.Recorder (captures the microphone and transmits it to the voice
// room): keeps its settings and recording/transmitting state; no audio is encoded or sent.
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
        }

        public void StopRecording()
        {
            IsRecording = false;
            RequiresRestart = false;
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
    }
}
