/*
 * Runs two multiplayer clients in one process, ann and bob, in the same meeting, then presses the
 * sync menu's mute and unmute buttons as ann. It checks the recorder's TransmitEnabled and which
 * private button objects the menu shows. It also checks the mute-state events that both clients
 * receive from ann and the Voice telemetry hits.
 */
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using Photon.Realtime;
using Photon.Voice.PUN;
using TelemetryCollector;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;
using VRMeeting.SyncMenu.CentralFunction;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class SyncMenuMuteTests
    {
        [Fact]
        public void TheSyncMenuMuteButtonMutesTheMicAndTheOthersSeeIt()
        {
            PhotonServerStandIn.Reset();
            // Telemetry received before this test is skipped by this count, so only this test's
            // hits are checked at the end.
            int telemetryBefore = Collector.Received().Count;
            var seen = new List<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>();
            Callback<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent> onSeen = seen.Add;
            try
            {
                using (new AppRun(new string[0], "Vive"))
                {
                    VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                    var bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
                    Collab.CollabRoom.Join(bob, "bob", "meeting");
                    // Bob joins first and ann, the app's own manager, second. Listening starts
                    // only after both joins, so no join traffic lands in seen.
                    Collab.CollabRoom.Join(VRMeetingMultiplayerManager.instance, "ann", "meeting");
                    EventBus.StartListeningEvent(onSeen);
                    // Created as VRMeetingOnlineRoomState creates them in the room.
                    var devices = VRMeetingPrefabManager.instance.DevicePrefabsCategory;
                    Object.Instantiate(devices.localMicDevicePrefab);
                    Object.Instantiate(devices.syncMenuDevicePrefab);
                    // One frame lets the new devices start before the app menu button is clicked;
                    // the 30 frames after the click let the menu come up.
                    UnityHost.Run(1);
                    Shell.SyncMenuTests.ClickAppMenuButton();
                    UnityHost.Run(30);
                    PDSMuteMicFunction muteButton = Object.FindObjectOfType<PDSMuteMicFunction>();
                    // With the microphone on the menu shows only the mute button (not the unmute or the host-locked one).
                    foreach (string shown in new[] { "unmuteButtonObject", "lockedMuteButtonObject" })
                    {
                        // The button objects are private fields read by reflection. The field name
                        // is passed as the assertion's message, so a failure tells which button
                        // was shown.
                        Assert.False(((GameObject)typeof(PDSMuteMicFunction).GetField(shown, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(muteButton)).activeInHierarchy, shown);
                    }

                    Login.SignInTests.Press(muteButton, "muteButtonObject");
                    UnityHost.Run(5);
                    Assert.False(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);
                    // Muted, the menu shows the unmute button in its place.
                    Assert.True(((GameObject)typeof(PDSMuteMicFunction).GetField("unmuteButtonObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(muteButton)).activeInHierarchy);
                    Login.SignInTests.Press(muteButton, "unmuteButtonObject");
                    UnityHost.Run(5);
                    Assert.True(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);
                }
            }
            finally
            {
                EventBus.StopListeningEvent(onSeen);
                PhotonServerStandIn.Reset();
            }

            // Both clients of this process hear each change once.
            Assert.Equal(new[] { true, true, false, false }, seen.Where(e => e.senderPlayerId == "ann").Select(e => e.isMute));
            var voiceHits = Collector.Received().Skip(telemetryBefore).Where(r => r.Kind == "event" && r.Fields["ec"] == "Voice");
            // The hits are filtered by event category Voice, and their actions must come in the
            // order the buttons were pressed.
            Assert.Equal(new[] { "Mute", "Unmute" }, voiceHits.Select(r => r.Fields["ea"]));
        }
    }
}
