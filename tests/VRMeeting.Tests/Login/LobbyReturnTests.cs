/*
 * Checks recovery from a connection lost inside a meeting room. The app starts already signed in
 * and enters a room. Then PhotonServerStandIn is made unreachable and drops the client's
 * connection. The test waits for the network error dialog, confirms it and expects the five
 * transitions from RoomDisconnectionState back to the landing. This test uses AppRun in a using
 * block instead of LoginWorld.
 */
using System.Linq;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>Ann is taken out of a meeting room: the lobby scene is loaded again and she is back in the lobby landing.</summary>
    public class LobbyReturnTests
    {
        [Fact]
        public void TakenOutOfTheRoomByALostConnectionAnnComesBackToTheLobbyLanding()
        {
            // The boot settles in the sign-in first: its SSO check, answered at a wall-clock time, would take the states there mid-way.
            using (AppRun app = Multiplayer.ConnectionStateTests.StartSignedIn())
            {
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = "ann";
                app.EnterMeetingRoom();

                // The server is made unreachable before the drop, so the app cannot reconnect and
                // takes the error path instead.
                PhotonServerStandIn.Reachable = false;
                PhotonServerStandIn.DropConnection(Photon.Pun.PhotonNetwork.NetworkingClient);
                // The log line names the message key, and the dialog text is then compared with
                // that key's value in the current language.
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.EndsWith("message key: STRING_ErrorHandling_Network_ExceptionOnConnect.")), 200), "no error dialog");
                Assert.True(UnityHost.RunUntil(() => app.OpenDialog != null, 10));
                Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_Network_ExceptionOnConnect"), app.OpenDialog.transform.Find("messageText").GetComponent<TMPro.TextMeshProUGUI>().text);
                SignInTests.Press(app.OpenDialog, "confirmButton");
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.NewLobbyLandingState), 2000), "stuck in " + app.State);
                // Only the five changes after the first one leaving RoomDisconnectionState are
                // compared, in order.
                Assert.Equal(new[] { "RoomDisconnectionState -> UnloadRoomResourceState", "UnloadRoomResourceState -> LoadLobbySceneState",
                    "LoadLobbySceneState -> WaitVrState", "WaitVrState -> IntroduceState", "IntroduceState -> NewLobbyLandingState" },
                    app.StateChanges.SkipWhile(c => !c.StartsWith("RoomDisconnectionState ->")).Take(5).ToArray());
            }
            // Reset runs after the app is disposed, so the next test starts with the server
            // reachable and no dropped connection.
            PhotonServerStandIn.Reset();
        }
    }
}
