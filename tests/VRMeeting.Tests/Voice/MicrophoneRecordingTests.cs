/*
 * Checks that the recording manager records the microphone into its looping clip. The host's
 * microphone plays the WAV file named by UNITY_MIC_WAV. Setup succeeds once and is refused while
 * recording is on. After about 3.5 s of host time, the write position and a loud second against a
 * quiet first second of the clip are compared. The setup event's device name is captured by a
 * listener and checked after cleanup.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using VRMeeting.Events.LocalMic;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    /// <summary>
    /// The "UnityHost" collection keeps these tests from running in parallel with others on the
    /// shared host and environment variable.
    /// </summary>
    [Collection("UnityHost")]
    public class MicrophoneRecordingTests
    {
        [Fact]
        public void SetUpMicrophoneRecordsTheSpeechIntoItsLoopingClip()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Path.Combine(Here(), "speech_then_silence.wav"));
            // Stopping any earlier recording and resetting the host make the wait on Time.time
            // count from this test's start.
            MicrophoneRecordingManager.StopRecording();
            UnityHost.Reset();
            string setupDevice = null;
            Callback<LocalMicSetupEvent> onSetup = e => setupDevice = e.devName;
            EventBus.StartListeningEvent(onSetup);
            // Each buffer holds one second at 16000 samples per second.
            float[] noise = new float[16000];
            float[] speech = new float[16000];
            try
            {
                Assert.True(MicrophoneRecordingManager.Setup(Microphone.DeviceName, 5, 16000));
                MicrophoneRecordingManager.StartRecording();
                // A second Setup while recording returns false.
                Assert.False(MicrophoneRecordingManager.Setup(Microphone.DeviceName, 5, 16000));
                UnityHost.RunUntil(() => Time.time >= 3.5f, 1000);

                AudioClip clip = MicrophoneRecordingManager.GetRecordedClip();
                // After 3.5 s at 16000 Hz, the write position must lie between 48000 and 64000
                // samples.
                Assert.InRange(MicrophoneRecordingManager.GetWritingPositionInSamples(), 3 * 16000, 4 * 16000);
                clip.GetData(noise, 0);
                // Reads from sample 2 * 16000 + 8000 = 40000, that is 2.5 s to 3.5 s, against the
                // first second read into noise.
                clip.GetData(speech, 2 * 16000 + 8000);
            }
            finally
            {
                // The listener is removed in finally so later setups don't write into this test's
                // variable.
                EventBus.StopListeningEvent(onSetup);
                MicrophoneRecordingManager.StopRecording();
                UnityHost.Reset();
            }

            Assert.Equal(Microphone.DeviceName, setupDevice);
            // The loud part's peak must exceed ten times the first second's peak.
            Assert.True(Peak(speech) > 10 * Peak(noise));
        }

        /// <summary>
        /// Returns the largest absolute sample; an empty array gives 0.
        /// </summary>
        private static float Peak(float[] samples)
        {
            float peak = 0f;
            foreach (float sample in samples)
            {
                peak = Math.Max(peak, Math.Abs(sample));
            }
            return peak;
        }

        /// <summary>
        /// The C# caller-info attribute fills path with the calling source file's path, so Here
        /// returns that file's folder. It is internal so other tests can find the WAV beside it.
        /// </summary>
        internal static string Here([CallerFilePath] string path = "")
        {
            return Path.GetDirectoryName(path);
        }
    }
}
