using System.IO;
using System.Linq;
using CommonComponent;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using Photon.Voice.PUN;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class VoiceChatStatisticsTests
    {
        [Fact]
        public void TheRoundTripTimeIsLoggedEverySecondAndKnownOnceInTheVoiceSession()
        {
            PhotonServerStandIn.Reset();
            try
            {
                using (new AppRun(new string[0]))
                {
                    VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                    VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                    // As VRMeetingRoomConnectionState does on the way to the room.
                    VRMeetingVoiceChatManager.instance.StartListeningNetworkManagerEvent();
                    UnityHost.Run(70);
                    VRMeetingMultiplayerManager ann = VRMeetingMultiplayerManager.instance;
                    ann.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Local, "127.0.0.1", 5055, false, "1"));
                    Assert.True(UnityHost.RunUntil(() => ann.IsConnected(), 100));
                    ann.JoinOrCreateRoom("meeting", true, 10, 1);
                    Assert.True(UnityHost.RunUntil(() => PhotonVoiceNetwork.Instance.Client.InRoom, 200));
                    UnityHost.Run(70);

                    string log = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Logs", "sync_unity_log.txt"));
                    string[] rtts = log.Split('\n').Where(l => l.Contains("[PerfLog][VoiceChat][Photon_Rtt]")).Select(l => l.Substring(l.IndexOf('{'))).Distinct().ToArray();
                    Assert.Equal(new[] { "{\"rtt\":-1}", "{\"rtt\":0}" }, rtts.Select(r => r.Trim()));
                    Assert.Contains("[PerfLog][VoiceChat][Photon_LostFrame] {\"lostFrame\":0}", log);
                }
            }
            finally
            {
                PhotonServerStandIn.Reset();
            }
        }
    }
}
