/*
 * Feeds WAV recordings to the microphone through UNITY_MIC_WAV and checks when the voice chat
 * manager raises its local started-speaking and stopped-speaking events. Each test prepares a
 * file. DetectLocalSpeaking then plays it in real time for about 8 s and collects the event times
 * in seconds from the start of detection. The assertions compare those times with where the speech
 * sits in the file. Two tests splice or blank the 16-bit, 16 kHz samples after the 44-byte WAV
 * header, so a byte offset is 44 + seconds × 16000 × 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using VRMeeting.Events.VoiceChat;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    [Collection("Microphone")]
    public class SpeakingDetectionTests
    {
        // speech_then_silence.wav (16 kHz): 2 s of background noise, speech from 2.0 s to about 4.6 s, then noise to 8.2 s
        private const float SpeechStart = 2.0f;
        /// <summary>
        /// Upper bound of the speech, set a little past its 4.6 s end, so the window for a start
        /// and the window for a stop meet here.
        /// </summary>
        private const float SpeechEnd = 4.7f;

        [Fact]
        public void LocalSpeechOnTheMicrophoneIsDetectedWhereItIsAndNotInTheSilence()
        {
            var started = new List<float>();
            var stopped = new List<float>();
            DetectLocalSpeaking(Path.Combine(MicrophoneRecordingTests.Here(), "speech_then_silence.wav"), started, stopped);

            // one speaking stretch: it starts inside the speech, and ends after the speech (the detector looks ~1 s ahead)
            Assert.Single(started);
            Assert.InRange(started[0], SpeechStart, SpeechEnd);
            Assert.Single(stopped);
            // The stop must come no earlier than the end of the speech and within 2.8 s after it.
            // That leaves room for the detector's look-ahead and lag, and it still falls before
            // the 8 s run ends.
            Assert.InRange(stopped[0], SpeechEnd, SpeechEnd + 2.8f);
        }

        [Fact]
        public void LocalSpeechAfterTheMicrophonesDigitalSilenceIsDetected()
        {
            // the microphone gives exact zeros (a muted device) until the speech
            byte[] wav = File.ReadAllBytes(Path.Combine(MicrophoneRecordingTests.Here(), "speech_then_silence.wav"));
            // Zeroes the first 2.0 × 16000 × 2 = 64000 bytes after the header, which turns the
            // opening 2 s of noise into exact digital silence.
            Array.Clear(wav, 44, (int)(SpeechStart * 16000) * 2);
            string path = Path.Combine(Path.GetTempPath(), "digital_silence_then_speech.wav");
            File.WriteAllBytes(path, wav);
            var started = new List<float>();
            var stopped = new List<float>();
            DetectLocalSpeaking(path, started, stopped);

            Assert.Single(started);
            Assert.InRange(started[0], SpeechStart, SpeechEnd);
        }

        [Fact]
        public void SpeechFromTheStartOfTheMicrophoneIsDetectedAgainAfterAPause()
        {
            // the user speaks as the microphone starts, pauses for 2 s of background noise, then speaks again
            byte[] wav = File.ReadAllBytes(Path.Combine(MicrophoneRecordingTests.Here(), "speech_then_silence.wav"));
            // speech is the byte offset 44 + 64000 = 64044 where the speech begins; noise is the
            // offset where the trailing noise begins, about 4.7 s in.
            int speech = 44 + (int)(SpeechStart * 16000) * 2, noise = 44 + (int)(SpeechEnd * 16000) * 2;
            var joined = new MemoryStream();
            joined.Write(wav, 0, 44);
            joined.Write(wav, speech, noise - speech);
            // Inserts 2 s, or 2 × 16000 × 2 = 64000 bytes, of the file's background noise between
            // the two copies of the speech.
            joined.Write(wav, noise, 2 * 16000 * 2);
            joined.Write(wav, speech, noise - speech);
            byte[] bytes = joined.ToArray();
            // Overwrites the 32-bit data size at header offset 40 with the new length, so all
            // three pieces are read as audio.
            BitConverter.GetBytes(bytes.Length - 44).CopyTo(bytes, 40);
            string path = Path.Combine(Path.GetTempPath(), "speech_pause_speech.wav");
            File.WriteAllBytes(path, bytes);
            var started = new List<float>();
            var stopped = new List<float>();
            DetectLocalSpeaking(path, started, stopped);

            // The second copy of the speech begins after 2.7 s of speech plus 2 s of noise, at 4.7
            // s. A start at or after that time shows that detection picked up again.
            float again = SpeechEnd - SpeechStart + 2.0f;
            Assert.Contains(started, t => t >= again);
        }

        private static void DetectLocalSpeaking(string wav, List<float> started, List<float> stopped)
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", wav);
            // Stopping any running recording makes the detection start a new one from the file
            // just set.
            MicrophoneRecordingManager.StopRecording();
            UnityHost.Reset();
            // With real time, realtimeSinceStartup follows the clock, so the event times line up
            // with positions in the WAV.
            UnityHost.RealTime = true;
            float startTime = 0f;
            // Both lambdas capture startTime as a variable, so they subtract the value assigned
            // just before detection starts, not the 0 set here.
            Callback<VoiceChatLocalPlayerStartedSpeakingEvent> onStarted = e => started.Add(Time.realtimeSinceStartup - startTime);
            Callback<VoiceChatLocalPlayerStoppedSpeakingEvent> onStopped = e => stopped.Add(Time.realtimeSinceStartup - startTime);
            EventBus.StartListeningEvent(onStarted);
            EventBus.StartListeningEvent(onStopped);
            try
            {
                // what VRMeetingRoomConnectionState does on entering the room
                startTime = Time.realtimeSinceStartup;
                VRMeetingVoiceChatManager.instance.StartDetectLocalPlayerSpeak();
                UnityHost.RunUntil(() => Time.realtimeSinceStartup - startTime > 8.0f, 5000);
                VRMeetingVoiceChatManager.instance.StopDetectLocalPlayerSpeak();
            }
            finally
            {
                // Unsubscribing and resetting keep these lists and the real-time mode from
                // reaching later tests in the same collection.
                EventBus.StopListeningEvent(onStarted);
                EventBus.StopListeningEvent(onStopped);
                MicrophoneRecordingManager.StopRecording();
                UnityHost.RealTime = false;
                UnityHost.Reset();
            }
        }
    }
}
