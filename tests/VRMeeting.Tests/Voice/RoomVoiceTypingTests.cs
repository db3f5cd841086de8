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
                    // the user speaks from now on
                    MicrophoneRecordingManager.StopRecording();
                    SignInTests.Press(space, "startVotBtn");
                    Assert.True(UnityHost.RunUntil(() => keyboard.CurrentInputString.Length > 0, 5000));
                    Assert.Equal("ann", keyboard.CurrentInputString);
                    SignInTests.Press(space, "stopVotBtn");
                    SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "EnterKey");
                    Assert.Contains("Text ann", DesktopStandIn.InputLog);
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
