/*
 * Drives the program's state machine into the server connection state against PhotonServerStandIn,
 * starting each test from a freshly started, signed-in app. The constructor and Dispose both call
 * PhotonServerStandIn.Reset, so server state does not carry from one test to the next.
 * StartSignedIn is internal and static so other test classes can start from the same point. A
 * reachable server leads on to the lobby. An unreachable server, or a deleted app id file, stops
 * in the error menu showing the matching localized text.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;
using VRMeeting.NewLobby;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    /// <summary>The connection states as the program's state machine runs them, against the Photon server stand-in.</summary>
    public class ConnectionStateTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance per test, so each test gets its own started app from the
        /// constructor.
        /// </summary>
        private readonly AppRun app;

        public ConnectionStateTests()
        {
            app = StartSignedIn();
        }

        /// <summary>The started program with Ann signed in and the meeting room's data set.</summary>
        internal static AppRun StartSignedIn()
        {
            // Reset runs before the app starts, so its first connection finds an empty server.
            PhotonServerStandIn.Reset();
            AppRun app = new AppRun(new string[0]);
            // The boot waits at the sign-in; the login flow then goes on to the server connection.
            app.SettleInSignIn();
            // Ann, the meeting room data and the file room data are all set after the sign-in
            // settles and before any test triggers the connection.
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
            return app;
        }

        public void Dispose()
        {
            app.Dispose();
            // Reset runs again after disposal, so whatever runs next also finds an empty server.
            PhotonServerStandIn.Reset();
        }

        [Fact]
        public void ServerConnectionJoinsTheLobbyAndGoesOnToTheLobby()
        {
            // The run must pass from ServerConnectionState to LobbyIndoorState, and the transition
            // is also checked in the recorded state changes.
            app.GoThrough(VRMeetingStateEnum.ServerConnectionState, VRMeetingStateEnum.LobbyIndoorState);
            Assert.True(VRMeetingMultiplayerManager.instance.IsConnected());
            Assert.Contains("ServerConnectionState -> LobbyIndoorState", app.StateChanges);
        }

        [Fact]
        public void AnUnreachableServerOpensTheErrorMenu()
        {
            // Reachable is set before the state change, so the very first connect attempt fails.
            PhotonServerStandIn.Reachable = false;
            ConnectAndSeeTheErrorMenu("STRING_ErrorHandling_Network_ExceptionOnConnect");
        }

        [Fact]
        public void WithoutThePhotonAppIdFileTheServerRefusesTheConnectionAsInvalidAuthentication()
        {
            // The path is the user data folder with the file name appended directly, the same form
            // the settings tests use.
            System.IO.File.Delete(PhotonNetworkUtility.GetUserDataFolder() + PhotonNetworkUtility.photonAppIdFileName);
            ConnectAndSeeTheErrorMenu("STRING_ErrorHandling_Network_InvalidAuthentication");
        }

        // The server connection state is entered; its error menu shows the key's text and the state stays.
        private void ConnectAndSeeTheErrorMenu(string key)
        {
            EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.ServerConnectionState));
            NewLobbyCommonDailogController board = null;
            // The board is assigned inside the predicate, so the menu that is found is kept for
            // the checks below; up to 2000 frames are allowed.
            Assert.True(UnityHost.RunUntil(() => (board = UnityEngine.Object.FindObjectOfType<NewLobbyCommonDailogController>()) != null, 2000), "no error menu");
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            // When the key has no localized text (null or empty), the menu is expected to show the
            // key itself.
            Assert.Equal(string.IsNullOrEmpty(text) ? key : text, board.transform.Find("content/contentText").GetComponent<TMPro.TextMeshProUGUI>().text);
            // The error leaves the machine in ServerConnectionState instead of moving it on.
            Assert.Equal(VRMeetingStateEnum.ServerConnectionState, app.State);
        }
    }
}
