#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the safe zone device comes in with the room states (see there).
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.SafeZone;
using VRMeeting.Multiplayer;
using VRMeeting.SafeZone;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class SafeZoneTests
    {
        /// <summary>Job 4: in a VR room the safe zone device the room state made takes the distance the settings set and
        /// tells the others in the room (Bob's client gets Ann's safe zone).</summary>
        [Fact]
        public void SafeZoneDistanceIsKeptAndSentToTheOthersInTheRoom()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.CheckAndWaitViveportState, 2000), "boot stuck");
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
                System.IO.File.WriteAllText(PhotonNetworkUtility.GetUserDataFolder() + PhotonNetworkUtility.photonAppIdFileName, "pun-app,voice-app\n");
                VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
                app.GoTo(VRMeetingStateEnum.ServerConnectionState, VRMeetingStateEnum.LobbyIndoorState);
                app.GoTo(VRMeetingStateEnum.RoomConnectionState, VRMeetingStateEnum.OnlineRoomState);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<SafeZoneDevice>() != null, 200), "no safe zone device");

                string room = "meeting_" + ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation();
                VRMeetingMultiplayerManager bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
                bob.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_USA_West, "", 5055, false, null));
                Assert.True(UnityHost.RunUntil(() => bob.IsConnected(), 100));
                bob.JoinRoom(room);
                UnityHost.Run(20);
                VRMeetingMultiplayerSafeZoneEvent received = null;
                EventBus.StartListeningEvent<VRMeetingMultiplayerSafeZoneEvent>(e => received = e);

                EventBus.TriggerEvent(new EnableSafeZoneEvent());
                EventBus.TriggerEvent(new SetSafeZoneDistanceEvent(1.5f));
                Assert.True(VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.IsSafeZoneEnabled);
                Assert.Equal(1.5f, VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.SafeZoneRadius);
                Assert.True(UnityHost.RunUntil(() => received != null && received.safeZoneRadius == 1.5f, 100), "bob got no safe zone");
                Assert.True(received.enabledSafeZone);
            }
            PhotonServerStandIn.Reset();
        }
    }
}
#endif
