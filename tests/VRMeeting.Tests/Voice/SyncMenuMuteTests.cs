using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using Photon.Voice.PUN;
using TelemetryCollector;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;
using VRMeeting.SyncMenu.CentralFunction;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class SyncMenuMuteTests
    {
        private static void Join(VRMeetingMultiplayerManager client, string id)
        {
            VRMeetingDataManager.instance.UsersData.AddUser(id, id, UserStatus.Available, UserRelationship.Myself);
            client.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Local, "127.0.0.1", 5055, false, "1"));
            Assert.True(UnityHost.RunUntil(() => client.IsConnected(), 100), id + " not connected");
            client.JoinOrCreateRoom("meeting", true, 10, 1);
            Assert.True(UnityHost.RunUntil(() => client.IsInRoom(), 100), id + " not in room");
        }

        [Fact]
        public void TheSyncMenuMuteButtonMutesTheMicAndTheOthersSeeIt()
        {
            PhotonServerStandIn.Reset();
            int telemetryBefore = Collector.Received().Count;
            var seen = new List<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>();
            Callback<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent> onSeen = seen.Add;
            try
            {
                using (new AppRun(new string[0]))
                {
                    VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                    var bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
                    Join(bob, "bob");
                    Join(VRMeetingMultiplayerManager.instance, "ann");
                    EventBus.StartListeningEvent(onSeen);
                    // Created as VRMeetingOnlineRoomState creates them in the room.
                    var devices = VRMeetingPrefabManager.instance.DevicePrefabsCategory;
                    Object.Instantiate(devices.localMicDevicePrefab);
                    Object.Instantiate(devices.syncMenuDevicePrefab);
                    UnityHost.Run(1);
                    EventBus.TriggerEvent(new Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
                    UnityHost.Run(30);
                    PDSMuteMicFunction muteButton = Object.FindObjectOfType<PDSMuteMicFunction>();
                    // With the microphone on the menu shows only the mute button (not the unmute or the host-locked one).
                    foreach (string shown in new[] { "unmuteButtonObject", "lockedMuteButtonObject" })
                    {
                        Assert.False(((GameObject)typeof(PDSMuteMicFunction).GetField(shown, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(muteButton)).activeInHierarchy, shown);
                    }

                    muteButton.MuteSelfMic();
                    UnityHost.Run(5);
                    Assert.False(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);
                    muteButton.UnmuteSelfMic();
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
            Assert.Equal(new[] { "Mute", "Unmute" }, voiceHits.Select(r => r.Fields["ea"]));
        }
    }
}
