/*
 * Drives the room login menu from sign-in to joining. Each test signs an account in and waits for
 * the calibration-data check. It then forces the app into the wait-login state, types the room id
 * and password straight into the menu's input fields, and presses confirm. Rooms are registered on
 * the world's server before sign-in. Each outcome is read from the menu's error text, the app
 * state, the session's room data, the app log or telemetry.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Tests.Media;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>The room login menu of VRMeetingWaitLoginState: the user types the room id and password and confirms.</summary>
    public class RoomLoginMenuTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own LoginWorld, and Dispose
        /// tears it down.
        /// </summary>
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            // Sign-out comes before the world is disposed, so no signed-in account carries over
            // into the next test.
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        private static void TypeAndConfirm(LoginMenuController menu, string roomId, string password)
        {
            // The text is set directly on the input fields and confirm is pressed with the right
            // hand, so no keyboard or pointer input takes part; the confirm sees the values set
            // here.
            menu.transform.Find("roomIdInputField").GetComponent<TMP_InputField>().text = roomId;
            menu.transform.Find("passwordInputField").GetComponent<TMP_InputField>().text = password;
            menu.transform.Find("confirmButton").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
        }

        // Ann signs in, then the room login opens as the avatar setup state's confirm opens it.
        private LoginMenuController SignInAndOpenTheRoomLogin(out TextMeshProUGUI error)
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            // Reaching the calibration-data check is taken as the sign-in being done; the room
            // login is opened only after it.
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            LoginMenuController menu = OpenTheRoomLogin();
            // The error text is looked up once and handed back through the out parameter, so a
            // test can watch its text and its active state across several confirms.
            error = menu.transform.Find("errorMessageText").GetComponent<TextMeshProUGUI>();
            return menu;
        }

        private LoginMenuController OpenTheRoomLogin()
        {
            // Moving to the wait-login state is what opens the menu; both arguments name the same
            // state.
            world.App.GoTo(VRMeetingStateEnum.WaitLoginState, VRMeetingStateEnum.WaitLoginState);
            LoginMenuController menu = null;
            // Polls each frame until a LoginMenuController exists, keeping the one found in menu.
            Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<LoginMenuController>()) != null, 600), "no login menu");
            // The user types once the menu is open (the state opens it in the frames after making it).
            UnityHost.Run(10);
            return menu;
        }

        [Fact]
        public void AnEmptyOrUnknownRoomIdOrAWrongPasswordIsRefusedInTheMenuAndTheRightOneJoinsTheRoom()
        {
            // Registered before sign-in so that the join can find it; only the id 777001 and the
            // password p-7 are typed below.
            world.Server.AddRoom("777001", "h-7", "p-7", "bob-2");
            LoginMenuController menu = SignInAndOpenTheRoomLogin(out TextMeshProUGUI error);

            // An empty room id is refused by the menu itself.
            TypeAndConfirm(menu, "", "p-7");
            // The expected text comes from the localization manager, so the assertion holds in
            // whatever language is loaded.
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_LoginMenu_Error_Invalid_RoomId_Password"), error.text);
            Assert.True(error.gameObject.activeSelf);

            // A room id the service does not know: its answer's error, as the room login words it.
            TypeAndConfirm(menu, "777009", "p-7");
            // A local function that fetches localized strings by key for the rest of this test.
            string language(string key) => SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            // The service answers some frames later, so this waits for the login-failed prefix;
            // the next line checks the full text, which is the prefix, ": " and the reason.
            Assert.True(UnityHost.RunUntil(() => error.text.StartsWith(language("STRING_FTUE_LoginMenuErr_LoginFailed")), 1800), "no error shown");
            Assert.Equal(language("STRING_FTUE_LoginMenuErr_LoginFailed") + ": " + language("STRING_LoginMenu_Error_Invalid_RoomId_Password"), error.text);

            TypeAndConfirm(menu, "777001", "nope");
            // For a known room with a wrong password, the wait is on the error becoming active,
            // because the expected text has no login-failed prefix.
            Assert.True(UnityHost.RunUntil(() => error.gameObject.activeSelf, 1800), "no error shown");
            // The service's reason, in the user's language.
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Web_Request_Error_Invalid_Request"), error.text);
            // A refused join leaves the app in the wait-login state, so the same menu takes the
            // next confirm.
            Assert.Equal(VRMeetingStateEnum.WaitLoginState, world.App.State);

            TypeAndConfirm(menu, "777001", "p-7");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.WaitState), 1800), "stuck in " + world.App.State);
            // The recorded state changes show that the join went from IntroduceState straight into
            // WaitState.
            Assert.Contains("IntroduceState -> WaitState", world.App.StateChanges);
            Assert.Equal("777001", VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId);
            // The join's area list is checked for speed: downloads go to the fastest area, the room's one.
            Assert.True(UnityHost.RunUntil(() => ((VRMeetingWebRequestManager)world.Web).GetFastAreaKey() == "local", 600), "no area chosen");
        }

        [Fact]
        public void AMeetingOutsideItsBookedTimeIsRefusedWithTheServicesReason()
        {
            // Unix seconds: the room's booked window opens 3600 s and closes 5400 s from now, so a
            // join made now comes before the meeting starts.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            world.Server.AddRoom("777002", "h-7", "p-7", "bob-2", now + 3600, now + 5400);
            LoginMenuController menu = SignInAndOpenTheRoomLogin(out TextMeshProUGUI error);
            TypeAndConfirm(menu, "777002", "p-7");
            string language(string key) => SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            Assert.True(UnityHost.RunUntil(() => error.text.StartsWith(language("STRING_FTUE_LoginMenuErr_LoginFailed")), 1800), "no error shown");
            Assert.Equal(language("STRING_FTUE_LoginMenuErr_LoginFailed") + ": " + language("STRING_Web_Request_Error_MeetingRoom_NotStart"), error.text);
            // Runs 60 more frames so that any late state change would show before the state is
            // checked.
            UnityHost.Run(60);
            Assert.Equal(VRMeetingStateEnum.WaitLoginState, world.App.State);
            // The null-conditional covers session room data that was never set.
            Assert.NotEqual("777002", VRMeetingDataManager.instance.SessionData.CurrentFileRoomData?.roomId);
        }

        [Fact]
        public void AJoinAnsweredWithNoRoomDataFailsAndTheNextConfirmJoins()
        {
            world.Server.AddRoom("777003", "h-7", "p-7", "bob-2");
            LoginMenuController menu = SignInAndOpenTheRoomLogin(out TextMeshProUGUI error);
            // The service answers the join with no room data and no error.
            FieldInfo serverUrl = typeof(WebRequestManager).GetField("loginServerUrl", BindingFlags.Instance | BindingFlags.NonPublic);
            // The normal URL is kept here so it can be restored inside the using block.
            string service = world.Web.LoginServerUrl;
            // A free port gives the loopback server a URL that no other listener holds.
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            bool asked = false;
            // Every request gets the same body, with null data and a null error; the join takes
            // this as a success that carries no room data.
            using (var server = LoopbackServer.Start(url, path => { asked = true; return Encoding.UTF8.GetBytes("{\"version\":\"1.0.0\",\"data\":null,\"error\":null}"); }))
            {
                serverUrl.SetValue(world.Web, url);
                TypeAndConfirm(menu, "777003", "p-7");
                Assert.True(UnityHost.RunUntil(() => asked, 600));
                // This log line shows that the join handled the missing data.
                Assert.True(UnityHost.RunUntil(() => world.App.Log.Contains("Joining file room successfully but the file room data does not exist."), 600));
                // Restored before the loopback server is disposed, so the next confirm goes to the
                // world's service again.
                serverUrl.SetValue(world.Web, service);
            }
            Assert.Equal(VRMeetingStateEnum.WaitLoginState, world.App.State);

            // The menu takes the confirm again.
            TypeAndConfirm(menu, "777003", "p-7");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.WaitState), 1800), "stuck in " + world.App.State);
        }

        [Fact]
        public void HerOwnOfficeByTheRoomLoginMakesHerItsOwnerAndAMeetingByTheRoomLoginAfterItDoesNot()
        {
            // A unique account id for each run, so the personal office list fetched below belongs
            // to this account alone.
            string ann = "ann-" + Guid.NewGuid().ToString("N");
            SocialManager.instance.AddAccount(ann + "@example.com", "secret1", "Ann", ann);
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), ann + "@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            VRMeeting.NewLobby.MeetingRoomInfo office = null;
            // The first entry of the signed-in account's personal office list is taken; its roomId
            // and hostCode become the typed room id and password.
            new VRMeeting.NewLobby.WebServiceRoomManagementHelper().GetPersonalOfficeList("", r => office = ((System.Collections.Generic.List<VRMeeting.NewLobby.MeetingRoomInfo>)r.GetResultObject())[0]);
            Assert.True(UnityHost.RunUntil(() => office != null, 600));
            world.Server.AddRoom("777004", "h-7", "p-7", "bob-2");
            VRMeeting.Multiplayer.VRMeetingMultiplayerManager bob = null;
            try
            {
                // Her office's id and host code: she is its owner there, with the user role device that shows her the knocks.
                int before = TelemetryCollector.Collector.Received().Count;
                TypeAndConfirm(OpenTheRoomLogin(), office.roomId, office.hostCode);
                Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.OnlineRoomState, 2400), "stuck in " + world.App.State);
                // Her room entry is reported with the way she gave the room: typed.
                Assert.Contains(TelemetryCollector.Collector.Received().Skip(before), r => r.Kind == "bi" && r.Fields["ev"] == "Enter room" && r.Fields["a4"] == "Keyboard");
                Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<VRMeeting.UserRole.UserRoleDevice>() != null, 300), "no user role device");
                // Leaves through the disconnection state to the lobby landing, so that the room
                // login can be opened again.
                world.App.GoTo(VRMeetingStateEnum.RoomDisconnectionState, VRMeetingStateEnum.NewLobbyLandingState);

                // Bob's meeting by its id: leaving it, she does not take Bob out as an office's owner would.
                TypeAndConfirm(OpenTheRoomLogin(), "777004", "p-7");
                Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.OnlineRoomState, 2400), "stuck in " + world.App.State);
                // The current room's name, which the second client uses to join.
                string room = Photon.Pun.PhotonNetwork.NetworkingClient.CurrentRoom.Name;
                // Bob comes once her room's devices are made (see RoomFlowTests.JoinBob).
                Assert.True(UnityHost.RunUntil(() => world.App.Log.Count(l => l.Contains("[VRMeetingOnlineRoomState][DelaySendStopTransitionIntent][Enter]")) == 2, 600));
                // A second multiplayer client, taken from the multiplayer room tests, joins the
                // same room by its name.
                bob = VRMeeting.Tests.Multiplayer.RoomFlowTests.ConnectBob();
                bob.JoinRoom(room);
                Assert.True(UnityHost.RunUntil(() => bob.IsInRoom(), 200));
                // Both clients read the process's own user: Ann's again once Bob's client is in (as RoomFlowTests.JoinBob).
                VRMeetingDataManager.instance.UsersData.AddUser(ann, "Ann", VRMeeting.Users.UserStatus.Available, VRMeeting.Users.UserRelationship.Myself);
                world.App.GoTo(VRMeetingStateEnum.RoomDisconnectionState, VRMeetingStateEnum.NewLobbyLandingState);
                // None means the second client was not forced out when the first one left.
                Assert.Equal(CommonComponent.Multiplayer.ForceLeaveRoomReason.None, bob.LastForceLeaveRoomReason);
            }
            finally
            {
                // bob is null when the test stopped before the second client connected.
                if (bob != null)
                {
                    UnityEngine.Object.Destroy(bob.gameObject);
                }
                // Done in finally, so the server is reset even after a failure part-way through.
                Photon.Realtime.PhotonServerStandIn.Reset();
            }
        }
    }
}
