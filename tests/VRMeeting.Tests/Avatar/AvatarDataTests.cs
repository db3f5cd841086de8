using System;
using System.IO;
using LanneVo.AvatarCreator;
using LanneVo.AvatarData;
using UnityEngine;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarDataTests
    {
        [Fact]
        public void AvatarData_UploadActivateListSnapshotDownloadDelete_OnTheProgramsAvatarDataAgainstTheLoopbackService()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                // The avatar data manager the start put under the avatar creator (its service is the loopback stand-in);
                // nothing in the program deletes an avatar or sends a snapshot but the creator's debug GUI menu, which no menu draws.
                var manager = VRMeetingAvatarCreatorManager.instance.GetComponent<AvatarDataManager>();
                string persistent = Application.persistentDataPath;
                const string token = "token";

                var model = new LanneVoModelData { gender = 1, hairStyle = "hair_02", faceTexture = "" };
                manager.CurrentAvatarData = new LanneVoData(AvatarType.Stylized, new LanneVoIndexWithModelData(3, model));
                bool uploaded = false;
                manager.UploadCurrentAvatarData(token, () => uploaded = true, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => uploaded, 600));
                LanneVoData saved = manager.CurrentAvatarData;
                bool activated = false;
                manager.UploadCurrentAvatarAsActivated(token, () => activated = true, e => throw new Exception(e));

                // Binary data (the stylized face) and the snapshot go up; the list comes back with the stored avatar, the active one.
                // (The service keeps the avatars of the test runs before this one too.)
                saved.BinaryData = new byte[] { 1, 2, 3 };
                LanneVoData withBinary = null;
                manager.UploadAvatarBinaryData(token, "face.png", saved, d => withBinary = d, e => throw new Exception(e));
                var snapshot = new Texture2D(128, 128);
                bool snapshotSent = false;
                manager.UploadAvatarSnapshot(token, "snapshot.png", saved, snapshot, d => snapshotSent = true, e => throw new Exception(e));
                AvatarDataManager.RequestStatus? listed = null;
                Assert.True(UnityHost.RunUntil(() => activated && withBinary != null && snapshotSent, 600));
                manager.GetAvatarList(token, (s, m) => listed = s);
                Assert.True(UnityHost.RunUntil(() => listed != null, 600));
                Assert.Equal(AvatarDataManager.RequestStatus.Success, listed);
                Assert.Equal("hair_02", manager.AvatarDataList.Find(d => d.Id == saved.Id).ModelData.CustomizationData.hairStyle);
                Assert.Equal((saved.Id, 3), (manager.CurrentAvatarData.Id, manager.CurrentAvatarData.ModelData.AvatarIndex));

                Texture2D gotSnapshot = null;
                // Another user wearing this custom avatar: the program's snapshot manager fetches its snapshot for the UI.
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = token;
                VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot("bob", -1, saved.Id.Value, (t, gender, isPreset) => gotSnapshot = t, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => gotSnapshot != null, 600));
                Assert.Equal(128, gotSnapshot.width);

                // Downloading with the binary fills the local cache (face.png beside the update time); the answer comes on the
                // main thread after the helper's file work (the avatar is generated in it).
                LanneVoData downloaded = null;
                int answerThread = 0;
                manager.DownloadAvatarData(token, saved.Id.Value, (s, d, m) => { downloaded = d; answerThread = Environment.CurrentManagedThreadId; }, true);
                Assert.True(UnityHost.RunUntil(() => downloaded != null && File.Exists(Path.Combine(persistent, "avatars", saved.Id.Value.ToString(), "updateTime.txt")), 600));
                Assert.Equal(Environment.CurrentManagedThreadId, answerThread);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(persistent, "avatars", saved.Id.Value.ToString(), "face.png")));

                // Deleted: the list loses it, and asking for it again gives the error status, not a crash.
                string deleted = null;
                manager.DeleteAvatar(token, saved, m => deleted = m, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => deleted != null, 600));
                Assert.DoesNotContain(manager.AvatarDataList, d => d.Id == saved.Id);
                Assert.Null(manager.CurrentAvatarData);
                AvatarDataManager.RequestStatus? missing = null;
                string error = null;
                manager.DownloadAvatarData(token, saved.Id.Value, (s, d, m) => { missing = s; error = m; }, false);
                Assert.True(UnityHost.RunUntil(() => missing != null, 600));
                Assert.Equal(AvatarDataManager.RequestStatus.GeneralError, missing);
                Assert.Contains("does not exist", error);
            }
        }

        [Fact]
        public void AvatarData_KeepsTheServersMetadata_OnDownloadAndAsTheListsActiveAvatar()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                var manager = VRMeetingAvatarCreatorManager.instance.GetComponent<AvatarDataManager>();
                string api = VRMeetingAvatarCreatorManager.instance.GetComponent<LanneVo.Networking.ServerUrlSettingsWithSelection>().AvatarDataApiBase;
                const string token = "metadata-token";
                // An avatar stored with metadata by another client of the avatar service, and made the user's active one.
                long id;
                using (var http = new System.Net.Http.HttpClient())
                {
                    Func<string, string, Newtonsoft.Json.Linq.JToken> post = (path, body) =>
                    {
                        var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, api + path)
                        {
                            Content = new System.Net.Http.StringContent(body, System.Text.Encoding.UTF8, "application/json")
                        };
                        request.Headers.Add("AuthKey", token);
                        return Newtonsoft.Json.Linq.JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result)["data"];
                    };
                    id = (long)post("newgenavatar/updateavatarcustomdata", "{\"id\":-1,\"dataType\":\"0\",\"data\":\"\",\"metadata\":\"from-web\"}")["id"];
                    post("newgenavatar/setcurrentavataractivatebyid", "{\"id\":" + id + "}");
                }

                LanneVoData downloaded = null;
                manager.DownloadAvatarData(token, id, (s, d, m) => downloaded = d, false);
                AvatarDataManager.RequestStatus? listed = null;
                manager.GetAvatarList(token, (s, m) => listed = s);
                Assert.True(UnityHost.RunUntil(() => downloaded != null && listed != null, 600));
                Assert.Equal("from-web", downloaded.Metadata);
                Assert.Equal((id, "from-web"), (manager.CurrentAvatarData.Id.Value, manager.CurrentAvatarData.Metadata));
            }
        }
    }
}
