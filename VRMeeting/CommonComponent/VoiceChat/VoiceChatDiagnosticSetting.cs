using UnityEngine;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using CommonComponent.MicrophoneRecording;
using VRPrototype.VoiceRecognition.Utilities;
using HTC.UnityPlugin.Vive3DSP;
using System.IO;


#if UNITY_EDITOR
using UnityEditor;
#endif


namespace CommonComponent.VoiceChat
{
    public class VoiceChatDiagnosticSetting
    {
        private static bool _recordMicrophoneOutput = false;
        private static bool _recordPreprocessorOutput = false;
        private static bool _recordAll = false;

        public static bool Recordall
        {
            get { return _recordAll; }
            set
            {
                _recordAll = value;
                RecordMicrophoneOutput = value;
                RecordPreprocessorOutput = value;
                Vive3DSPAudioListener listener = Vive3DSPAudio.GetMainListener();
                if (listener != null)
                {
                    if (value)
                    {
                        listener.RecordFileName = Path.Combine(Application.persistentDataPath, "Recordings", "Listener_Output_" + System.DateTime.UtcNow.ToFileTime().ToString() + ".wav");
                    }
                    listener.IsRecordToFile = value;
                }
            }
        }

        public static bool RecordMicrophoneOutput
        {
            get { return _recordMicrophoneOutput; }
            set
            {
                Debug.Log("[VoiceChatDiagnosticSetting][RecordMicrophoneOutput] Microphone is recording: " + MicrophoneRecordingManager.IsRecording());
                if (_recordMicrophoneOutput != value)
                {
                    _recordMicrophoneOutput = value;
                }
            }
        }

        public static bool RecordPreprocessorOutput
        {
            get { return _recordPreprocessorOutput; }
            set
            {
                Debug.Log("[VoiceChatDiagnosticSetting][RecordPreprocessorOutput] Microphone is recording: " + MicrophoneRecordingManager.IsRecording());
                if (_recordPreprocessorOutput != value)
                {
                    _recordPreprocessorOutput = value;
                }
            }
        }
    }
}
