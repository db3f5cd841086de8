/*
 * Keeps one process-wide microphone capture configured and running through Unity's Microphone API.
 * Setup stores the device, buffer length and sample rate and announces the device on the event
 * bus. StartRecording then opens a looping clip with those values, and the other calls report that
 * device's state, write position and clip. Setup must come before StartRecording for its values to
 * apply, and it is refused while the stored device is recording.
 */
using UnityEngine;
using VRMeeting.Events.LocalMic;

namespace CommonComponent.MicrophoneRecording
{
    public static class MicrophoneRecordingManager
    {
        public static string MicrophoneDeviceName
        {
            get { return microphoneDeviceName; }
        }

        /// <summary>
        /// Only stores values and never restarts capture. The recording check uses the previously
        /// stored device name, so a new configuration is accepted only while that device is idle.
        /// </summary>
        public static bool Setup(string deviceName, int bufferLengthInSeconds, int recordingFrequency)
        {
            if (Microphone.IsRecording(microphoneDeviceName))
            {
                Debug.LogErrorFormat("[MicrophoneRecordingManager][Setup] recording is started, skip setup, buffer audio length: {0} secs, frequncy: {1} Hz, device: {2}", recordingBufferInSecs, recordingFrequencyInHz, microphoneDeviceName);
                return false;
            }

            microphoneDeviceName = deviceName;
            recordingBufferInSecs = bufferLengthInSeconds;
            recordingFrequencyInHz = recordingFrequency;

            EventBus.TriggerEvent<LocalMicSetupEvent>(new LocalMicSetupEvent(deviceName));
            Debug.LogFormat("[MicrophoneRecordingManager][Setup] buffer audio length: {0} secs, frequncy: {1} Hz, device: {2}", recordingBufferInSecs, recordingFrequencyInHz, microphoneDeviceName);
            return true;
        }

        public static bool StartRecording()
        {
            if (Microphone.IsRecording(microphoneDeviceName))
            {
                Debug.LogError("[MicrophoneRecordingManager][StartRecording] recording already started, skip...");
                // Returns true because the wanted state already holds, so callers can read the
                // result as meaning recording is on.
                return true;
            }

            // Because the clip loops, it is a ring buffer. With the defaults, 10 s at 16000 Hz
            // gives 160000 samples, overwritten from the start once full. A null device name
            // selects Unity's default microphone.
            recordedAudioClip = Microphone.Start(microphoneDeviceName, isLoop, recordingBufferInSecs, recordingFrequencyInHz);
            Debug.LogFormat("[MicrophoneRecordingManager][StartRecording] recording started!!! buffer audio length: {0} secs, frequncy: {1} Hz, device: {2}", recordingBufferInSecs, recordingFrequencyInHz, microphoneDeviceName);
            return true;
        }

        public static bool StopRecording()
        {
            if (!Microphone.IsRecording(microphoneDeviceName))
            {
                Debug.LogError("[MicrophoneRecordingManager][StopRecording] reocrding already stopped, skip...");
                return true;
            }

            Microphone.End(microphoneDeviceName);
            Debug.Log("[MicrophoneRecordingManager][StopRecording] recording stopped...");
            return true;
        }

        public static bool IsRecording()
        {
            return Microphone.IsRecording(microphoneDeviceName);
        }

        public static int GetWritingPositionInSamples()
        {
            // Sample index in the looping clip where the next sample will be written; it returns
            // to the start when the buffer fills.
            return Microphone.GetPosition(microphoneDeviceName);
        }

        public static AudioClip GetRecordedClip()
        {
            return recordedAudioClip;
        }

        static private int recordingBufferInSecs = 10;
        static private int recordingFrequencyInHz = 16000;
        static private bool isLoop = true;
        static private string microphoneDeviceName = null;
        static private AudioClip recordedAudioClip = null;
    }
}
