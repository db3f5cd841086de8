/*
 * Checks the lost-frame counts that VoiceChatStatistics reports through lostFrameUpdatedCallback.
 * The count is -1 while there is no voice session. It becomes a real count once ann has joined the
 * meeting room on the local Photon server and the voice client is in the room.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using CommonComponent.Multiplayer;
using CommonComponent.VoiceChat.Statistics;
using Photon.Realtime;
using Photon.Voice.PUN;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class VoiceChatStatisticsTests
    {
        [Fact]
        public void LostFramesAreCountedEachSecondOnlyInTheVoiceSession()
        {
            PhotonServerStandIn.Reset();
            var lostFrames = new List<int>();
            try
            {
                using (new AppRun(new string[0]))
                {
                    VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                    VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                    // As VRMeetingRoomConnectionState does on the way to the room.
                    VRMeetingVoiceChatManager.instance.StartListeningNetworkManagerEvent();
                    VRMeetingVoiceChatManager.instance.GetComponent<VoiceChatStatistics>().lostFrameUpdatedCallback += lostFrames.Add;
                    // These 130 frames, before any connection, give exactly three reports, and
                    // each must be -1.
                    UnityHost.Run(130);
                    // Not in a voice session: each second's count says so (-1).
                    Assert.Equal(new[] { -1, -1, -1 }, lostFrames);

                    VRMeetingMultiplayerManager ann = VRMeetingMultiplayerManager.instance;
                    ann.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Local, "127.0.0.1", 5055, false, "1"));
                    Assert.True(UnityHost.RunUntil(() => ann.IsConnected(), 100));
                    ann.JoinOrCreateRoom("meeting", true, 10, 1);
                    Assert.True(UnityHost.RunUntil(() => PhotonVoiceNetwork.Instance.Client.InRoom, 200));
                    // Reports made while joining are dropped, so only the 120 frames inside the
                    // voice session are checked.
                    lostFrames.Clear();
                    UnityHost.Run(120);
                    // In the voice session: the frames lost in each second (none here).
                    Assert.NotEmpty(lostFrames);
                    // No frames are lost in this setup, so every count must be 0.
                    Assert.All(lostFrames, n => Assert.Equal(0, n));
                }
            }
            finally
            {
                PhotonServerStandIn.Reset();
            }
        }
    }
}
