using System;
using System.IO;
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Menu.MultiLangKeyboard;
using VRMeeting.SpeechToText;
using VRMeeting.Tests.Login;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    [Collection("Microphone")]
    public class KeyboardVoiceTypingTests
    {
        [Fact]
        public void DictationOnTheSignInKeyboardFillsTheFieldAndTheEngKeyEndsIt()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Path.Combine(MicrophoneRecordingTests.Here(), "speech_then_silence.wav"));
            Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", "ann");
            MicrophoneRecordingManager.StopRecording();
            using (var world = new LoginWorld())
            {
                try
                {
                    ViveportUserLoginMenuController menu = SignInTests.WaitForLoginMenu();
                    // the room's speech-to-text device (the online room state instantiates it)
                    new GameObject("LocalSpeechToTextDevice").AddComponent<LocalSpeechToTextDevice>();
                    // The field may show the mail an earlier sign-in kept (the sign-in service's keep box): the user deletes it.
                    SignInTests.Type(() => SignInTests.Press(menu, "UsernameField"), "");
                    SignInTests.Press(menu, "UsernameField");
                    MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
                    VRMeetingMulKbInputSpaceView space = keyboard.GetComponentInChildren<VRMeetingMulKbInputSpaceView>();

                    // the speech (sticky note) language the user's settings hold
                    PDSSettingsUtils.SaveStickyLanguage("ja_JP", false);
                    // the keyboard's voice typing button: the stop button shows in its place
                    SignInTests.Press(space, "startVotBtn");
                    Assert.False(space.transform.Find("startVotBtn").gameObject.activeSelf);
                    Assert.True(space.transform.Find("stopVotBtn").gameObject.activeSelf);
                    Assert.True(VRMeetingDataManager.instance.UsersData.Me.IsRecording);
                    Assert.Contains("[LocalSpeechToTextDevice][StartRecognizing] language: ja_JP, started: True", world.App.Log);
                    Assert.True(UnityHost.RunUntil(() => keyboard.CurrentInputString.Length > 0, 5000));
                    Assert.Equal("ann", keyboard.CurrentInputString);
                    Assert.Equal(LanguageCode.ja_JP, SpeechToTextRecognitionManager.Instance.DefaultRecognition.GetCurrentLanguage());
                    Assert.Equal(3u, keyboard.GetCursorPosition());

                    // the stop button: typing on the English keys again
                    SignInTests.Press(space, "stopVotBtn");
                    Assert.False(VRMeetingDataManager.instance.UsersData.Me.IsRecording);
                    SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_@");

                    // voice typing again (the user speaks again): the words follow the typed text
                    MicrophoneRecordingManager.StopRecording();
                    SignInTests.Press(space, "startVotBtn");
                    Assert.True(UnityHost.RunUntil(() => keyboard.CurrentInputString.Length > 4, 5000));
                    Assert.Equal("ann@ ann", keyboard.CurrentInputString);
                    SignInTests.Press(space, "stopVotBtn");
                    SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "EnterKey");
                    Assert.Equal("ann@ ann", menu.GetLoginModel().ViveportId);

                    // voice typing stopped while the user still speaks: his last words are recognized and fill the field
                    SignInTests.Type(() => SignInTests.Press(menu, "UsernameField"), "");
                    SignInTests.Press(menu, "UsernameField");
                    MicrophoneRecordingManager.StopRecording();
                    SignInTests.Press(space, "startVotBtn");
                    VRMeetingMulKbInputSpaceController dictation = space.GetComponent<VRMeetingMulKbInputSpaceController>();
                    Assert.True(UnityHost.RunUntil(() => dictation.CurrentSpeechToTextProcStatus == SpeechToTextHandlerProcessingStatus.VoiceDetected, 5000));
                    Assert.Equal("", keyboard.CurrentInputString);
                    SignInTests.Press(space, "stopVotBtn");
                    Assert.Equal("ann", keyboard.CurrentInputString);
                }
                finally
                {
                    MicrophoneRecordingManager.StopRecording();
                    Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", null);
                }
            }
        }
    }
}
