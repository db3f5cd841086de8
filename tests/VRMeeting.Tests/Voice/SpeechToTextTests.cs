#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the room states need the avatar managers.
using System;
using System.Collections.Generic;
using System.IO;
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using VRMeeting.Events.SpeechToText;
using VRMeeting.Tests.Windows;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    [Collection("Microphone")]
    public class SpeechToTextTests
    {
        [Fact]
        public void DictatedUtteranceReachesTheListenerAsFinalTextWithItsKeyword()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Path.Combine(MicrophoneRecordingTests.Here(), "speech_then_silence.wav"));
            Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", "hello everyone welcome to the meeting");
            var results = new List<SpeechToTextRecognizeResult>();
            var notifications = new List<SpeechToTextHandlerProcessingStatus>();
            try
            {
                // In the room (its online room state makes the speech-to-text device); the keyboard's dictation button
                // raises the event.
                using (new WindowsRoom(inThroughRoomStates: true))
                {
                    SpeechToTextRecognitionManager.Instance.DefaultRecognition.AddKeyword("Meeting");
                    // the user speaks from now on
                    MicrophoneRecordingManager.StopRecording();
                    EventBus.TriggerEvent(new LocalStartSpeechToTextEventEx(results.Add, r => notifications.Add(r.reason), LanguageCode.en_US));
                    float startTime = Time.realtimeSinceStartup;
                    UnityHost.RunUntil(() => results.Count > 0 || Time.realtimeSinceStartup - startTime > 8.0f, 5000);
                    EventBus.TriggerEvent(new LocalStopSpeechToTextEvent());
                    Assert.False(SpeechToTextRecognitionManager.Instance.DefaultRecognition.IsEnable());
                }
            }
            finally
            {
                MicrophoneRecordingManager.StopRecording();
                Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", null);
            }

            Assert.Equal(SpeechToTextHandlerProcessingStatus.VoiceDetected, notifications[0]);
            SpeechToTextRecognizeResult result = Assert.Single(results);
            Assert.True(result.final);
            Assert.Equal("hello everyone welcome to the meeting", result.alternatives[0].text);
            Assert.True(result.keywordExist);
            Assert.Equal("Meeting", Assert.Single(result.keywords).text);
        }
    }
}
#endif
