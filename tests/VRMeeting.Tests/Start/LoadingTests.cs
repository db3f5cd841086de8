using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRMeeting;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class LoadingTests
    {
        [Fact]
        public void LoadStatesLoadLogoLobbyAndRoomScenesBehindScreenFades()
        {
            using (var app = new AppRun(new string[0]))
            {
                Assert.True(UnityHost.RunUntil(() => VRMeetingPrefabManager.instance.InitPrefab != null, 100));
                Assert.NotNull(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard);

                app.GoTo(VRMeetingStateEnum.LoadLogoSceneState, VRMeetingStateEnum.WaitVrState);
                Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
                Assert.True(app.Log.IndexOf("[SceneManager] loaded scene LogoScene (Single)") < app.Log.IndexOf("[ScreenFader] Camera (head) faded out to the fade texture"));
                UnityHost.Run(200);
                Assert.Contains("[ScreenFader] Camera (head) faded in to the scene", app.Log);

                // Into a room: its resources (behind a fade to the compositor), then its scene; out again: back to the lobby.
                app.GoTo(VRMeetingStateEnum.LoadRoomResourceState, VRMeetingStateEnum.PostLoadRoomSceneState);
                Assert.Equal("PCRoomScene", SceneManager.GetActiveScene().name);
                Assert.True(app.Log.IndexOf("[VRMeetingSteamVRCompositorController] Fade out to compositor: 0.5 s") < app.Log.IndexOf("[MovieTextureManager] Movie player ready"));

                app.GoTo(VRMeetingStateEnum.UnloadRoomResourceState, VRMeetingStateEnum.WaitVrState);
                Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
                Assert.Equal(new[] { "LoadRoomResourceState -> LoadRoomSceneState", "UnloadRoomResourceState -> LoadLobbySceneState" },
                    app.StateChanges.Where(c => c.EndsWith("-> LoadRoomSceneState") || c.StartsWith("UnloadRoomResourceState")).ToArray());
            }
        }
    }
}
