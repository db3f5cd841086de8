/*
 * Follows a new user through the whole first run in a headset: sign-in, height entry, standing and
 * sitting calibration, then the avatar check, ending at the lobby landing with her meeting listed.
 * It then drags the list, refreshes the sign-in token and presses the meeting. Finally it checks
 * the exact state transitions into the Photon room, the host role, the room scene and the
 * telemetry of the room entry. Landing button presses are recorded through the event bus listener
 * added in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>Ann, in a Focus headset: after the sign-in, her height, the calibration and the avatar check she comes to the lobby landing.</summary>
    public class LobbyMeetingListTests : IDisposable
    {
        /// <summary>
        /// This world starts with a headset name, unlike the worlds of the other login tests.
        /// </summary>
        private readonly LoginWorld world = new LoginWorld("Focus");
        /// <summary>
        /// OnButton fills this list, in order, with the type of each landing button raised on the
        /// event bus.
        /// </summary>
        private readonly List<NewLobbyLandingBtnType> buttons = new List<NewLobbyLandingBtnType>();

        public LobbyMeetingListTests()
        {
            // The listener is registered per instance, and Dispose removes the same method group;
            // otherwise the bus would keep calling into a disposed test.
            EventBus.StartListeningEvent<NewLobbyBtnClickedEvent>(OnButton);
        }

        public void Dispose()
        {
            EventBus.StopListeningEvent<NewLobbyBtnClickedEvent>(OnButton);
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        private void OnButton(NewLobbyBtnClickedEvent e)
        {
            buttons.Add(e.btnType);
        }

        [Fact]
        public void TodaysMeetingIsListedAndItsButtonJoinsTheRoomAndStartsTheMeeting()
        {
            // An account of her own: she is new (the web service keeps what other tests' accounts, and this test's earlier runs, saved).
            string ann = "ann-" + Guid.NewGuid().ToString("N");
            SocialManager.instance.AddAccount("ann5@example.com", "secret1", "Ann", ann);
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann5@example.com", "secret1");
            // The room below is measured from now: it runs from a minute ago to ten minutes ahead,
            // so it counts as on now.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Her id is given as the room's host, and the last argument names the room scene
            // checked at the end.
            world.Server.AddRoom("555001", "h-5", "p-5", ann, now - 60, now + 600, "Design review", "Auditorium");
            // Her height, the standing and sitting calibration, then she keeps the avatar the avatar check shows her.
            Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.HeightInformationState, 1800), "stuck in " + world.App.State);
            // Five frames let the height menu appear after the state change.
            UnityHost.Run(5);
            HeightInformationMenuController height = UnityEngine.Object.FindObjectOfType<HeightInformationMenuController>();
            SignInTests.Type(() => SignInTests.Press(height, "heightTextbox"), "175");
            SignInTests.Press(height, "confirmBtn");
            Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.NewLobbyCalibrationState, 600), "stuck in " + world.App.State);
            UnityHost.Run(5);
            CalibrationMenuController calibration = UnityEngine.Object.FindObjectOfType<CalibrationMenuController>();
            // The first press confirms the standing calibration, and the second press below
            // confirms the sitting one.
            SignInTests.Press(calibration, "confirmBtn");
            SignInTests.Press(calibration, "confirmBtn");
            NewLobbyAvatarCreatorMenuController avatar = null;
            Assert.True(UnityHost.RunUntil(() => (avatar = UnityEngine.Object.FindObjectOfType<NewLobbyAvatarCreatorMenuController>()) != null, 600), "stuck in " + world.App.State);
            SignInTests.Press(avatar, "confirmBtn");
            NewLobbyLandingController landing = null;
            Assert.True(UnityHost.RunUntil(() => (landing = UnityEngine.Object.FindObjectOfType<NewLobbyLandingController>()) != null, 1800), "stuck in " + world.App.State);
            Assert.Equal(VRMeetingStateEnum.NewLobbyLandingState, world.App.State);
            // No upsell panel, no room loading panel before a join.
            foreach (string panel in new[] { "upsellPanel", "roomLoadingPanel" })
            {
                // The panels are private fields of the view, read through reflection; each must be
                // inactive, and the panel name is the failure message.
                Assert.False(((GameObject)typeof(NewLobbyLandingView).GetField(panel, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(landing.GetComponent<NewLobbyLandingView>())).activeSelf, panel);
            }
            MeetingsController meeting = null;
            // Her meeting among today's (other tests of the process keep theirs on the service).
            Assert.True(UnityHost.RunUntil(() => (meeting = landing.GetComponentsInChildren<MeetingsController>().FirstOrDefault(m => m.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == "Design review"))) != null, 1800));

            // She drags the list (the right touchpad pressed, on the PC the middle mouse button): its meetings take no press;
            // let go, the list's check each second gives the meetings in its visible area their press again.
            BoxCollider pressArea = meeting.transform.Find("buttonCollider").GetComponent<BoxCollider>();
            // Mouse button 2 is the middle button; held for one frame, it turns the meeting's
            // press collider off.
            Input.SetMouseButton(2, true);
            UnityHost.Run(1);
            Assert.False(pressArea.enabled);
            Input.SetMouseButton(2, false);
            // The wait allows for the list's once-a-second check to turn the collider back on
            // after the release.
            Assert.True(UnityHost.RunUntil(() => pressArea.enabled, 120));

            // She stays in the lobby past the half-hourly token refresh (its schedule's call): the service still knows her by the new token.
            string listedWith = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            // The refresh is called directly instead of waiting for its half-hourly schedule.
            VRMeetingUserLoginManager.instance.RefreshToken();
            Assert.NotEqual(listedWith, VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken);

            // The telemetry count before the press means the entry report is searched for only
            // among records sent after it.
            int before = TelemetryCollector.Collector.Received().Count;
            // The meeting is on now: the user presses it.
            meeting.GetComponentInChildren<InteractButton>(true).OnPressDown(Hand.RIGHT, null);
            // The press raises StartMeetingBtn on the event bus, and OnButton records it.
            Assert.True(UnityHost.RunUntil(() => buttons.Contains(NewLobbyLandingBtnType.StartMeetingBtn), 1800));
            // The room id and the host code come from the room added on the server earlier.
            Assert.Equal("555001", VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            Assert.Equal("h-5", VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode);

            // On into that meeting's room: the server's lobby, the room's resources and scene, then the room itself.
            Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.OnlineRoomState, 1800), "stuck in " + world.App.State);
            // Comparison starts at the first transition out of the landing, so the sign-in and
            // calibration steps before it don't count; the list must match exactly and in order.
            Assert.Equal(new[] { "NewLobbyLandingState -> WaitState", "WaitState -> ServerConnectionState", "ServerConnectionState -> LobbyIndoorState",
                "LobbyIndoorState -> LoadRoomResourceState", "LoadRoomResourceState -> LoadRoomSceneState", "LoadRoomSceneState -> PostLoadRoomSceneState",
                "PostLoadRoomSceneState -> RoomConnectionState", "RoomConnectionState -> OnlineRoomState" },
                world.App.StateChanges.SkipWhile(c => !c.StartsWith("NewLobbyLandingState ->")).ToArray());
            // The Photon room name is the meeting's room id followed by an underscore.
            Assert.StartsWith("555001_", Photon.Pun.PhotonNetwork.NetworkingClient.CurrentRoom.Name);
            // Her own meeting: she is its host in the room (its host control device makes her so).
            Assert.True(UnityHost.RunUntil(() => VRMeetingDataManager.instance.UsersData.Me.IsHost, 600));
            // The meeting names its room scene: that one is loaded, not the default room.
            Assert.Equal("AuditoriumRoomScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Her room entry is reported with the way she gave the room: from the agenda.
            Assert.Contains(TelemetryCollector.Collector.Received().Skip(before), r => r.Kind == "bi" && r.Fields["ev"] == "Enter room" && r.Fields["a4"] == "Agenda");
        }
    }
}
