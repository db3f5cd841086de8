using System.Linq;
using CommonComponent;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>Ann is taken out of a meeting room: the lobby scene is loaded again and she is back in the lobby landing.</summary>
    public class LobbyReturnTests
    {
        [Fact]
        public void TakenOutOfTheRoomByALostConnectionAnnComesBackToTheLobbyLanding()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0]))
            {
                // The boot settles in the sign-in first: its SSO check, answered at a wall-clock time, would take the states there mid-way.
                app.SettleInSignIn();
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = "ann";
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
                System.IO.File.WriteAllText(PhotonNetworkUtility.GetUserDataFolder() + PhotonNetworkUtility.photonAppIdFileName, "pun-app,voice-app\n");
                app.EnterMeetingRoom();

                PhotonServerStandIn.Reachable = false;
                PhotonServerStandIn.DropConnection(Photon.Pun.PhotonNetwork.NetworkingClient);
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.EndsWith("message key: STRING_ErrorHandling_Network_ExceptionOnConnect.")), 200), "no error dialog");
                SignInTests.Press(app.OpenDialog, "confirmButton");
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.NewLobbyLandingState), 2000), "stuck in " + app.State);
                Assert.Equal(new[] { "RoomDisconnectionState -> UnloadRoomResourceState", "UnloadRoomResourceState -> LoadLobbySceneState",
                    "LoadLobbySceneState -> WaitVrState", "WaitVrState -> IntroduceState", "IntroduceState -> NewLobbyLandingState" },
                    app.StateChanges.SkipWhile(c => !c.StartsWith("RoomDisconnectionState ->")).Take(5).ToArray());
            }
            PhotonServerStandIn.Reset();
        }
    }
}
