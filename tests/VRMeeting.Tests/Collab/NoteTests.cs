using System;
using System.IO;
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using VRMeeting.Events.Note;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Note;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    [Collection("Microphone")]
    public class NoteTests
    {
        [Fact]
        public void ANoteKeptAsATextFileShowsItsTextInTheFileBrowsersPreview()
        {
            using (var room = new VRMeeting.Tests.Windows.WindowsRoom())
            {
                VRMeeting.Start.MeetingServices.Server.AddUserFile("ann", "team-note.txt", System.Text.Encoding.UTF8.GetBytes("ship on friday"));
                room.OpenFileBrowser();
                room.PressFile("team-note.txt");
                var note = UnityEngine.Object.FindObjectOfType<VRMeeting.PDS.UI.Panel.PDSFileDisplayerForAnnotation>();
                TMPro.TextMeshProUGUI text = note.transform.Find("PreviewText").GetComponent<TMPro.TextMeshProUGUI>();
                Assert.True(UnityHost.RunUntil(() => text.text == "ship on friday", 300));
            }
        }

#if AVATAR_ROOM
        // Built with VRMeeting.Start/AvatarServices.cs: the room states need the avatar managers.
        [Fact]
        public void ANoteOpenedFromTheGenieWritesWhatAnnDictatesAndKeepsItWhenSaved()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Path.Combine(Voice.MicrophoneRecordingTests.Here(), "..", "Voice", "speech_then_silence.wav"));
            Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", "ship the release on friday");
            SpeechToTextNoteSaveEvent saved = null;
            try
            {
                // In the room, whose online room state makes the note and speech-to-text devices.
                using (var room = new VRMeeting.Tests.Windows.WindowsRoom(inThroughRoomStates: true))
                {
                    EventBus.StartListeningEvent<SpeechToTextNoteSaveEvent>(e => saved = e);

                    // The genie's personal note button opens the note on the genie's main menu.
                    GameObject genie = new GameObject("Genie");
                    genie.AddComponent<MainMenuController>();
                    EventBus.TriggerEvent(new CreateNoteMenuEvent(new GeneiButtonPressEvent("BtnPersonalNote", BtnState.Clicked), genie.transform));
                    SpeechToTextNoteController note = NoteDevice.Instance.LayoutHandler.NoteController;
                    Assert.True(note.gameObject.activeSelf);
                    Assert.Equal("ann", note.OwnerId);

                    // Ann speaks Japanese in meetings (her settings' speech-to-text language).
                    PDSSettingsUtils.SaveStickyLanguage("ja_JP", false);
                    // Ann presses the note's record button and speaks (from 2 s on); she saves the note before she ends.
                    MicrophoneRecordingManager.StopRecording();
                    note.transform.Find("recordBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                    Assert.Contains("[LocalSpeechToTextDevice][StartRecognizing] language: ja_JP, started: True", room.App.Log);
                    float start = Time.realtimeSinceStartup;
                    UnityHost.RunUntil(() => Time.realtimeSinceStartup - start > 2.8f, 5000);
                    note.transform.Find("saveBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                }
            }
            finally
            {
                MicrophoneRecordingManager.StopRecording();
                Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", null);
            }
            Assert.Equal("ship the release on friday", saved.text);
        }
#endif
    }
}
