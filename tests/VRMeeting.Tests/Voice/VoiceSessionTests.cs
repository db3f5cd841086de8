#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the room states need the avatar managers.
using System.Collections.Generic;
using CommonComponent;
using Photon.Realtime;
using Photon.Voice.PUN;
using UnityEngine;
using VRMeeting.Events.VoiceChat;
using VRMeeting.Tests.Multiplayer;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class VoiceSessionTests
    {
        [Fact]
        public void AVoiceSessionThatCannotBeRejoinedAfterADropTakesAnnOutOfTheRoomAfterTheVoiceErrorDialog()
        {
            using (AppRun app = ConnectionStateTests.StartSignedIn())
            {
                try
                {
                    VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
                    app.EnterMeetingRoom();
                    Assert.True(UnityHost.RunUntil(() => PhotonVoiceNetwork.Instance.Client.InRoom, 200), "voice session not joined");
                    // echo is cancelled against what Ann hears: the head camera's listener
                    Assert.DoesNotContain(app.Log, l => l.Contains("AudioListener not found"));
                    var tries = new List<int>();
                    bool failed = false;
                    EventBus.StartListeningEvent<VoiceChatLocalPlayerStartRejoiningSessionEvent>(e => tries.Add(e.currentRetryCount));
                    EventBus.StartListeningEvent<VoiceChatLocalPlayerRejoinSessionFailedEvent>(e => failed = true);

                    // The voice server is gone and the voice connection drops.
                    PhotonServerStandIn.Reachable = false;
                    PhotonServerStandIn.DropConnection(PhotonVoiceNetwork.Instance.Client);
                    Assert.True(UnityHost.RunUntil(() => failed, 2000), "rejoining never gave up");
                    Assert.Equal(new[] { 1, 2, 3 }, tries);
                    Assert.False(PhotonVoiceNetwork.Instance.Client.InRoom);

                    // Once rejoining has given up, the voice error dialog.
                    Assert.True(UnityHost.RunUntil(() => app.OpenDialog != null, 10));
                    Assert.Contains(app.Log, l => l.Contains("message key: STRING_ErrorHandling_Voice_TimeoutDisconnect"));
                    Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_Voice_TimeoutDisconnect"), app.OpenDialog.transform.Find("messageText").GetComponent<TMPro.TextMeshProUGUI>().text);
                    Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                    Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.RoomDisconnectionState), 2000), "stuck in " + app.State);
                }
                finally
                {
                    PhotonServerStandIn.Reset();
                }
            }
        }

        [Fact]
        public void AVoiceSessionRejoinedAfterADropKeepsAnnInTheRoomWithNoVoiceErrorDialog()
        {
            using (AppRun app = ConnectionStateTests.StartSignedIn())
            {
                try
                {
                    VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
                    app.EnterMeetingRoom();
                    Assert.True(UnityHost.RunUntil(() => PhotonVoiceNetwork.Instance.Client.InRoom, 200), "voice session not joined");
                    bool rejoined = false;
                    EventBus.StartListeningEvent<VoiceChatLocalPlayerRejoinedSessionEvent>(e => rejoined = true);

                    // The voice connection drops; the voice server is still there.
                    PhotonServerStandIn.DropConnection(PhotonVoiceNetwork.Instance.Client);
                    Assert.True(UnityHost.RunUntil(() => rejoined, 2000), "voice session not rejoined");
                    UnityHost.Run(60);

                    Assert.True(PhotonVoiceNetwork.Instance.Client.InRoom);
                    Assert.Null(app.OpenDialog);
                    Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
                }
                finally
                {
                    PhotonServerStandIn.Reset();
                }
            }
        }
    }
}
#endif
