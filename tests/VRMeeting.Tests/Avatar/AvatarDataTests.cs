using System;
using System.IO;
using AvatarService;
using LanneVo.AvatarCreator;
using LanneVo.AvatarData;
using LanneVo.Networking;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarDataTests
    {
        [Fact]
        public void AvatarData_UploadListActivateSnapshotDownloadDelete_AgainstTheLoopbackService()
        {
            UnityHost.Reset();
            string persistent = Path.Combine(Path.GetTempPath(), "vrmeeting-avatar-" + Guid.NewGuid().ToString("N"));
            UnityHost.SetPaths(persistent, persistent);
            // The web requests run on real sockets: frames follow the wall clock.
            UnityHost.RealTime = true;
            using (var service = AvatarServiceHost.Start())
            {
                // The avatar service objects as the scene holds them; the url setting points at the loopback service.
                var go = new GameObject("AvatarService");
                go.SetActive(false);
                var settings = go.AddComponent<ServerUrlSettingsWithSelection>();
                settings.urlSettingsProduction = new TextAsset("{\"url_avatar_data_api_base\":\"" + service.ApiBase + "\"}");
                var web = go.AddComponent<LanneVo.Networking.WebRequestManager>();
                var server = go.AddComponent<ViveServerAvatarService>();
                server.serverUrlSettings = settings;
                server.webRequestManager = web;
                var download = go.AddComponent<ViveDownloadService>();
                download.webRequestManager = web;
                var manager = go.AddComponent<AvatarDataManager>();
                go.SetActive(true);
                manager.Init(server, download);
                const string token = "token";

                var model = new LanneVoModelData { gender = 1, hairStyle = "hair_02", faceTexture = "" };
                manager.CurrentAvatarData = new LanneVoData(AvatarType.Stylized, new LanneVoIndexWithModelData(3, model));
                bool uploaded = false;
                manager.UploadCurrentAvatarData(token, () => uploaded = true, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => uploaded, 600));
                LanneVoData saved = manager.CurrentAvatarData;

                // Binary data (the stylized face) and the snapshot go up; the list comes back with the stored avatar.
                saved.BinaryData = new byte[] { 1, 2, 3 };
                LanneVoData withBinary = null;
                manager.UploadAvatarBinaryData(token, "face.png", saved, d => withBinary = d, e => throw new Exception(e));
                var snapshot = new Texture2D(2, 2);
                bool snapshotSent = false;
                manager.UploadAvatarSnapshot(token, "snapshot.png", saved, snapshot, d => snapshotSent = true, e => throw new Exception(e));
                AvatarDataManager.RequestStatus? listed = null;
                Assert.True(UnityHost.RunUntil(() => withBinary != null && snapshotSent, 600));
                manager.GetAvatarList(token, (s, m) => listed = s);
                Assert.True(UnityHost.RunUntil(() => listed != null, 600));
                Assert.Equal(AvatarDataManager.RequestStatus.Success, listed);
                Assert.Equal("hair_02", manager.AvatarDataList[0].ModelData.CustomizationData.hairStyle);
                Assert.Equal(3, manager.CurrentAvatarData.ModelData.AvatarIndex);

                bool activated = false;
                Texture2D gotSnapshot = null;
                manager.UploadCurrentAvatarAsActivated(token, () => activated = true, e => throw new Exception(e));
                manager.DownloadAvatarSnapshot(token, saved.Id.Value, t => gotSnapshot = t, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => activated && gotSnapshot != null, 600));

                // Downloading with the binary fills the local cache (face.png beside the update time).
                LanneVoData downloaded = null;
                manager.DownloadAvatarData(token, saved.Id.Value, (s, d, m) => downloaded = d, true);
                Assert.True(UnityHost.RunUntil(() => downloaded != null && File.Exists(Path.Combine(persistent, "avatars", saved.Id.Value.ToString(), "updateTime.txt")), 600));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(persistent, "avatars", saved.Id.Value.ToString(), "face.png")));

                // Deleted: the list loses it, and asking for it again gives the error status, not a crash.
                string deleted = null;
                manager.DeleteAvatar(token, saved, m => deleted = m, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => deleted != null, 600));
                Assert.Empty(manager.AvatarDataList);
                Assert.Null(manager.CurrentAvatarData);
                AvatarDataManager.RequestStatus? missing = null;
                string error = null;
                manager.DownloadAvatarData(token, saved.Id.Value, (s, d, m) => { missing = s; error = m; }, false);
                Assert.True(UnityHost.RunUntil(() => missing != null, 600));
                Assert.Equal(AvatarDataManager.RequestStatus.GeneralError, missing);
                Assert.Contains("does not exist", error);
            }
            UnityHost.RealTime = false;
            UnityHost.Reset();
        }
    }
}
