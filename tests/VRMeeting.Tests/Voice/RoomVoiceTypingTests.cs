#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the room states need the avatar managers.
using System;
using System.IO;
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using uWindowCapture;
using VRMeeting.Menu;
using VRMeeting.Menu.MultiLangKeyboard;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Login;
using VRMeeting.Tests.Windows;
using VRPrototype.VoiceRecognition.Definitions;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    [Collection("Microphone")]
    public class RoomVoiceTypingTests
    {
        [Fact]
        public void InTheRoomTheMonitorWindowsKeyboardVoiceButtonDictatesWhatAnnSaysOntoThePc()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Path.Combine(MicrophoneRecordingTests.Here(), "speech_then_silence.wav"));
            Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", "ann");
            try
            {
                using (var room = new WindowsRoom(inThroughRoomStates: true))
                {
                    PDSContentWindowVirtualDesktopMenuController window = Media.VirtualDesktopWindowTests.OpenMonitorWindow();
                    SignInTests.Press(window.virtualDesktopKeyboardControl, "keyboardBtn");
                    MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
                    VRMeetingMulKbInputSpaceView space = keyboard.GetComponentInChildren<VRMeetingMulKbInputSpaceView>();

                    SignInTests.Press(keyboard, "voiceBtn");
                    // her words are recognized in the speech (sticky note) language of her settings
                    PDSSettingsUtils.SaveStickyLanguage("ja_JP", false);
                    // the user speaks from now on
                    MicrophoneRecordingManager.StopRecording();
                    SignInTests.Press(space, "startVotBtn");
                    Assert.True(VRMeetingDataManager.instance.UsersData.Me.IsRecording);
                    Assert.Contains("[LocalSpeechToTextDevice][StartRecognizing] language: ja_JP, started: True", room.App.Log);
                    Assert.True(UnityHost.RunUntil(() => keyboard.CurrentInputString.Length > 0, 5000));
                    Assert.Equal("ann", keyboard.CurrentInputString);

                    // The stop button goes back to the English keys, which type after her words; voice typing again (she
                    // speaks again): the words follow the typed text.
                    SignInTests.Press(space, "stopVotBtn");
                    SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_@");
                    MicrophoneRecordingManager.StopRecording();
                    SignInTests.Press(space, "startVotBtn");
                    Assert.True(UnityHost.RunUntil(() => keyboard.CurrentInputString.Length > 4, 5000));
                    SignInTests.Press(space, "stopVotBtn");
                    SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "EnterKey");
                    Assert.Contains("Text ann@ ann", DesktopStandIn.InputLog);

                    // Voice typing stopped while she still speaks: her last words are recognized and typed.
                    MicrophoneRecordingManager.StopRecording();
                    SignInTests.Press(space, "startVotBtn");
                    VRMeetingMulKbInputSpaceController dictation = space.GetComponent<VRMeetingMulKbInputSpaceController>();
                    Assert.True(UnityHost.RunUntil(() => dictation.CurrentSpeechToTextProcStatus == SpeechToTextHandlerProcessingStatus.VoiceDetected, 5000));
                    Assert.Equal("", keyboard.CurrentInputString);
                    SignInTests.Press(space, "stopVotBtn");
                    Assert.False(VRMeetingDataManager.instance.UsersData.Me.IsRecording);
                    Assert.Equal("ann", keyboard.CurrentInputString);
                    DesktopStandIn.Desktops.Clear();
                }
            }
            finally
            {
                MicrophoneRecordingManager.StopRecording();
                Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", null);
            }
        }
    }
}
#endif
