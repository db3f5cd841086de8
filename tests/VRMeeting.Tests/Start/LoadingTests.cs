/*
 * Tests the loading states and the room scene download. The first test moves the state machine
 * through the logo, room and unload paths and checks the active scene and the log order of loads
 * and screen fades. The second triggers a scene bundle download in wall-clock time and expects it
 * to finish without the error event, with one cached version of the bundle.
 */
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.UI;
using VRMeeting.NoneVR;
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
                // The boot settles in the sign-in first: its SSO check, answered at a wall-clock time, would take the states there mid-way.
                app.SettleInSignIn();
                // Waits up to 100 frames for the InitPrefab to be loaded.
                Assert.True(UnityHost.RunUntil(() => VRMeetingPrefabManager.instance.InitPrefab != null, 100));
                Assert.NotNull(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard);

                // The logo path ends in WaitVrState with the lobby active, so the logo scene was
                // followed by the lobby.
                app.GoThrough(VRMeetingStateEnum.LoadLogoSceneState, VRMeetingStateEnum.WaitVrState);
                Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
                // The logo scene was loaded before the head camera faded out.
                Assert.True(app.Log.IndexOf("[SceneManager] loaded scene LogoScene (Single)") < app.Log.IndexOf("[ScreenFader] Camera (head) faded out to the fade texture"));
                // 200 frames give the fade-in time to finish.
                UnityHost.Run(200);
                Assert.Contains("[ScreenFader] Camera (head) faded in to the scene", app.Log);

                // Into a room: its resources (behind a fade to the compositor), then its scene; out again: back to the lobby.
                app.GoThrough(VRMeetingStateEnum.LoadRoomResourceState, VRMeetingStateEnum.PostLoadRoomSceneState);
                Assert.Equal("PCRoomScene", SceneManager.GetActiveScene().name);
                // The fade to the compositor came before the movie player was ready.
                Assert.True(app.Log.IndexOf("[VRMeetingSteamVRCompositorController] Fade out to compositor: 0.5 s") < app.Log.IndexOf("[MovieTextureManager] Movie player ready"));

                app.GoThrough(VRMeetingStateEnum.UnloadRoomResourceState, VRMeetingStateEnum.WaitVrState);
                Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
                // Exactly these two changes, in this order: one room scene load, and an exit
                // through the lobby scene load.
                Assert.Equal(new[] { "LoadRoomResourceState -> LoadRoomSceneState", "UnloadRoomResourceState -> LoadLobbySceneState" },
                    app.StateChanges.Where(c => c.EndsWith("-> LoadRoomSceneState") || c.StartsWith("UnloadRoomResourceState")).ToArray());
            }
        }

        [Fact]
        public void RoomSceneDownloads_FromTheAssetHost_FinishWithoutTheDownloadError()
        {
            using (var app = new AppRun(new string[0]))
            {
                AssetBundleShowDownloadErrorEvent shown = null;
                Callback<AssetBundleShowDownloadErrorEvent> onError = e => shown = e;
                EventBus.StartListeningEvent(onError);
                // The downloads answer in wall-clock time, so the host loop has to follow the real
                // clock.
                UnityHost.RealTime = true;
                try
                {
                    EventBus.TriggerEvent(new SceneAssetBundleDownloadEvent(new List<AgendaRoomInfo>()));
                    // Stops at the first of the two outcomes, the error event or the manager's
                    // ":[Finished]" log line, within 600 frames.
                    Assert.True(UnityHost.RunUntil(() => shown != null || app.Log.Any(l => l.StartsWith("[VRMeetingScenesAssetBundleManager]") && l.EndsWith(":[Finished]")), 600));
                }
                finally
                {
                    UnityHost.RealTime = false;
                    EventBus.StopListeningEvent(onError);
                }
                // The finish was reached without the error event.
                Assert.Null(shown);
                // The room scene's bundle is in the bundle cache.
                var cached = new List<Hash128>();
                Caching.GetCachedVersions("auditoriumroomscene", cached);
                // Exactly one cached version of the bundle exists after the download.
                Assert.Single(cached);
            }
        }
    }
}
