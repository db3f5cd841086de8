/*
 * Tests that a deep-link launch argument fills the room info and that --NewLobby loads the lobby
 * as the login scene.
 */
using UnityEngine.SceneManagement;
using VRMeeting;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class LaunchArgumentTests
    {
        [Fact]
        public void DeepLinkFillsTheRoomInfo_AndNewLobbyLoadsTheLobbyAsLoginScene()
        {
            // From the query: room=4711 becomes RoomId, gc becomes GuestCode, and type=rec makes
            // IsRecurrent true.
            using (var app = new AppRun(new[] { "--NewLobby", "vivesyncuri://JoinMeetingRoom/info?room=4711&hc=host-code&gc=guest-code&type=rec" }))
            {
                Assert.True(ExtendArgumentUtils.BParseRoomInfo);
                Assert.Equal("4711", ExtendArgumentUtils.LoginRoom.RoomId);
                Assert.Equal("guest-code", ExtendArgumentUtils.LoginRoom.GuestCode);
                Assert.True(ExtendArgumentUtils.LoginRoom.IsRecurrent);

                // Loads the login scene and waits for the SSO check that follows it.
                app.GoTo(VRMeetingStateEnum.LoadUserLoginSceneState, VRMeetingStateEnum.CheckSSOState);

                Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
            }
        }
    }
}
