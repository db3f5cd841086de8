#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the name cards come with the avatar managers of the room.
using System;
using System.IO;
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using CommonComponent.VoiceChat;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class RemoteSpeakingTests
    {
        [Fact]
        public void BobsNameCardInAnnsRoomShowsSpeakingWhileBobSpeaksAndStopsAfter()
        {
            WithBobSpeakingInAnnsRoom(speaking =>
            {
                // The room shows name cards automatically: Bob's card shows while he speaks.
                GameObject card = speaking.transform.parent.Find("showHideRoot").gameObject;
                Assert.False(card.activeSelf);
                float heard = Time.unscaledTime;
                Assert.True(UnityHost.RunUntil(() => speaking.activeSelf, 600), "bob's card never showed speaking");
                Assert.True(card.activeSelf);
                Assert.InRange(Time.unscaledTime - heard, 2.0f, 4.6f);
                // His avatar talks with its body too.
                var talking = VRMeetingAvatarManager.instance.OtherPlayersAvatars["bob"].avatarController.GetComponent<LanneVo.LanneVoPoseModifier>().TalkingAnimationController;
                Assert.Equal(LanneVo.TalkingPose.TalkingM, talking.TalkingPose);
                // His voice plays from his avatar's head (the avatar manager tracks his voice's audio source).
                var bobSpeaker = UnityEngine.Object.FindObjectsOfType<Speaker>().Single(s => s.IsPlaying && s.Actor.UserId == "bob");
                Assert.NotNull(bobSpeaker.transform.parent);
                Assert.NotSame(VRMeetingVoiceChatManager.instance.transform, bobSpeaker.transform.parent);
                Assert.True(UnityHost.RunUntil(() => !speaking.activeSelf, 600), "bob's card kept showing speaking");
                Assert.False(card.activeSelf);
                Assert.Equal(LanneVo.TalkingPose.None, talking.TalkingPose);
                Assert.InRange(Time.unscaledTime - heard, 4.6f, 5.6f);
            });
        }

        [Fact]
        public void BobsNameCardInAnnsRoomStopsShowingSpeakingWhenHisVoiceDropsWhileHeSpeaks()
        {
            WithBobSpeakingInAnnsRoom(speaking =>
            {
                Assert.True(UnityHost.RunUntil(() => speaking.activeSelf, 600), "bob's card never showed speaking");
                // Bob's voice connection is lost mid-speech; his room connection stays.
                PhotonServerStandIn.DropConnection(GameObject.Find("BobVoice").GetComponent<PhotonVoiceNetwork>().Client);
                Assert.True(UnityHost.RunUntil(() => !speaking.activeSelf, 60), "bob's card kept showing speaking");
            });
        }

        [Fact]
        public void RecordingAllForVoiceDiagnosticsRecordsBobsDecodedVoiceInAnnsClientUntilSwitchedOff()
        {
            WithBobSpeakingInAnnsRoom(speaking =>
            {
                Speaker bobSpeaker = null;
                Assert.True(UnityHost.RunUntil(() => (bobSpeaker = UnityEngine.Object.FindObjectsOfType<Speaker>()
                    .FirstOrDefault(s => s.PlaybackStarted && s.Actor.UserId == "bob")) != null, 600), "bob's voice never played");
                UnityHost.Run(5);
                Assert.False(bobSpeaker.IsRecordingSpeaker());
                try
                {
                    VoiceChatDiagnosticSetting.Recordall = true;
                    Assert.True(VoiceChatDiagnosticSetting.RecordMicrophoneOutput && VoiceChatDiagnosticSetting.RecordPreprocessorOutput);
                    Assert.True(UnityHost.RunUntil(() => bobSpeaker.IsRecordingSpeaker(), 5));
                }
                finally
                {
                    VoiceChatDiagnosticSetting.Recordall = false;
                }
                Assert.True(UnityHost.RunUntil(() => !bobSpeaker.IsRecordingSpeaker(), 5));
            });
        }

        private static void WithBobSpeakingInAnnsRoom(Action<GameObject> check)
        {
            PhotonServerStandIn.Reset();
            // What the microphone hears (both clients of this process): silence, speech from 2.0 s to 4.6 s, silence.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Path.Combine(MicrophoneRecordingTests.Here(), "speech_then_silence.wav"));
            try
            {
                using (var app = new AppRun(new string[0], "Vive"))
                {
                    check(BobSpeaksInAnnsRoom(app));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
                PhotonServerStandIn.Reset();
            }
        }

        // Ann enters the meeting room, Bob joins it (his name card shows) and starts his voice, as his PhotonVoiceChat
        // does; gives Bob's name card's speaking view.
        private static GameObject BobSpeaksInAnnsRoom(AppRun app)
        {
            Viewer.SafeZoneTests.EnterTheRoom(app);
            Assert.True(UnityHost.RunUntil(() => PhotonVoiceNetwork.Instance.Client.InRoom, 300), "ann not in the voice room");
            var bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false, joinRoom: true);
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            NameCardView card = null;
            Assert.True(UnityHost.RunUntil(() => (card = UnityEngine.Object.FindObjectsOfType<NameCardView>()
                .FirstOrDefault(c => c.transform.Find("NameText").GetComponent<TextMeshPro>().text == "bob")) != null, 600), "no name card for bob");
            GameObject speaking = card.transform.Find("speakingStateView").gameObject;
            Assert.False(speaking.activeSelf);

            // Bob's voice, as his PhotonVoiceChat starts it: his voice client joins the room's voice room and records,
            // and his voice object is instantiated for the network.
            var bobVoice = new GameObject("BobVoice").AddComponent<PhotonVoiceNetwork>();
            bobVoice.ConnectAndJoinRoom();
            bobVoice.PrimaryRecorder.StartRecording();
            GameObject bobVoiceObject;
            NetworkManager.instance.InstantiateNetworkObject("PhotonVoice", out bobVoiceObject);
            return speaking;
        }
    }
}
#endif
