using System;
using System.IO;
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using VRMeeting.Events.Note;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Note;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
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

        [Fact]
        public void ANoteOpenedFromTheGenieWritesWhatAnnDictatesAndKeepsItWhenSaved()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Path.Combine(Voice.MicrophoneRecordingTests.Here(), "..", "Voice", "speech_then_silence.wav"));
            Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", "ship the release on friday");
            MicrophoneRecordingManager.StopRecording();
            SpeechToTextNoteSaveEvent saved = null;
            using (AppRun app = new AppRun(new string[0], "Vive"))
            {
                UnityHost.RealTime = true;
                try
                {
                    VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                    // As VRMeetingOnlineRoomState does when the room is entered.
                    UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.noteDevicePrefab);
                    UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.localSpeechToTextDevicePrefab);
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
                    note.transform.Find("recordBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                    Assert.Contains("[LocalSpeechToTextDevice][StartRecognizing] language: ja_JP, started: True", app.Log);
                    float start = Time.realtimeSinceStartup;
                    UnityHost.RunUntil(() => Time.realtimeSinceStartup - start > 2.8f, 5000);
                    note.transform.Find("saveBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                }
                finally
                {
                    MicrophoneRecordingManager.StopRecording();
                    UnityHost.RealTime = false;
                    Environment.SetEnvironmentVariable("UNITY_STT_TRANSCRIPT", null);
                }
            }
            Assert.Equal("ship the release on friday", saved.text);
        }
    }
}
