/*
 * Runs the app's test and debug harness components on the test host: the model-list loader, the
 * model downloader with the triangle counter, the language switcher, the local model loader and
 * the asset bundle loader. Each harness is driven through its on-screen GUI buttons. Private
 * fields are set by reflection while a harness's object is still inactive, so the values are in
 * place before it starts when it is activated. Temporary model files are written under the temp
 * folder before the app run and deleted after it. Results are read from bus events, the scene,
 * files on disk and the app log.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Gizmo3D;
using VRMeeting.Tests.Start;
using VRMeeting.Tests.Windows;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class ModelHarnessTests
    {
        [Fact]
        public void TheModelLoadHarnessListsTheWindowsModelsAndOpensTheFirstOnStartTest()
        {
            var opened = new List<Open3DModelFileEvent>();
            Callback<Open3DModelFileEvent> onOpen = opened.Add;
            using (var world = new WindowsWorld())
            {
                // Ann's files on the test server: one document and the same model in two bundle
                // variants. Only the Windows one is expected to open.
                world.Login.Server.AddUserFile("ann-id", "notes.pdf", new byte[] { 1 });
                world.Login.Server.AddUserFile("ann-id", "chair_android.ab", new byte[] { 2 });
                world.Login.Server.AddUserFile("ann-id", "chair_windows.ab", new byte[] { 3 });
                EventBus.StartListeningEvent(onOpen);
                try
                {
                    new GameObject("TestLoadModel").AddComponent<TestLoadModel>();
                    // The harness asks for the file list 2 s after it starts; its Start Test button appears with the list.
                    UnityHost.Run(180);
                    GUI.PressButton("Start Test");
                    // Opening the model may take up to 600 frames.
                    Assert.True(UnityHost.RunUntil(() => opened.Count > 0, 600));
                }
                finally
                {
                    EventBus.StopListeningEvent(onOpen);
                }
            }

            Assert.Equal("chair_windows.ab", Assert.Single(opened).filename);
        }

        [Fact]
        public void TheDownloadHarnessLoadsItsModelFileWhereItsItemSaysAndThePolygonCountHarnessCountsItsTriangles()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".obj");
            // A mesh with two quads over six vertices. The counter splits each quad into two
            // triangles, so it reports 4.
            System.IO.File.WriteAllText(file, "o Quads\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 2 0 0\nv 2 1 0\nf 1 2 3 4\nf 2 5 6 3\n");
            using (var app = new AppRun(new string[0]))
            {
                // The harness's own user (its debug scene's).
                VRMeetingDataManager.instance.UsersData.AddUser("0bb7a5a7-934a-47c9-8959-ce5624a41565", "Test User", UserStatus.Available, UserRelationship.Myself);
                // In a room, as the harness expects (it starts the in-room error handling).
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", VRMeeting.Multiplayer.MultiplayerServer.OfficialServer);
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
                Media.RoomModel.EnterDevice();
                var location = new GameObject("Spot").transform;
                location.position = new Vector3(1, 1, 3);
                var harness = new GameObject("TestDownloadModel");
                harness.SetActive(false);
                // The item points at the local file through its file URI and gives the spot where
                // the model must land.
                var item = new TestDownloadModel.ModelItem { fileId = "quads.obj", url = new System.Uri(file).AbsoluteUri, location = location };
                // The private item array is set before the object is activated, so the harness
                // starts with it.
                typeof(TestDownloadModel).GetField("modelItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .SetValue(harness.AddComponent<TestDownloadModel>(), new[] { item });
                harness.SetActive(true);
                UnityHost.Run(1);

                GUI.PressButton("Download quads.obj");
                // Downloading and loading may take up to 600 frames, and the single new model
                // control is the result.
                Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600));
                ModelControl model = ModelControl.modelControls[0];
                Assert.Equal(location.position, model.transform.position);

                model.gameObject.AddComponent<PolygonCount>();
                UnityHost.Run(1);
                // The triangle counter logs its result, which is read from the app log after one
                // frame.
                Assert.Contains("triangles=4", app.Log);
                Media.RoomModel.LeaveDevice();
            }
            System.IO.File.Delete(file);
        }

        [Fact]
        public void TheLanguageHarnessButtonsSwitchTheOpenSettingsMenuBetweenChineseAndEnglish()
        {
            using (new AppRun(new string[0]))
            {
                // English is set first because the language is process-wide and an earlier test
                // may have changed it.
                SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");
                VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
                // The settings open on the Privacy page; the check reads the menu's title text.
                VRMeeting.Menu.PDSSettingsMenuHelper.OpenSettingsMenu(VRMeeting.Menu.PDSSettingsMenuHelper.SettingsPage.Privacy, VRMeeting.Menu.LaunchSettingsMenuMethod.Manually);
                Transform title = Object.FindObjectOfType<VRMeeting.Menu.PDSGlobalSettingsMenuController>().transform.Find("titleGlobalSettingsText");
                new GameObject("TestChangeLanguage").AddComponent<TestChangeLanguage>();
                UnityHost.Run(1);

                // Each language button takes one frame before the title shows its text.
                GUI.PressButton("繁體中文");
                UnityHost.Run(1);
                Assert.Equal("設定", title.GetComponent<TMPro.TextMeshProUGUI>().text);
                GUI.PressButton("English");
                UnityHost.Run(1);
                Assert.Equal("Settings", title.GetComponent<TMPro.TextMeshProUGUI>().text);
            }
        }

        [Fact]
        public void TheLocalModelHarnessLoadsACopyOfTheModelFileItIsGiven()
        {
            // The folder path ends with a slash because it is joined to file names by plain
            // concatenation, both here and when it is passed to the harness.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N")) + "/";
            System.IO.Directory.CreateDirectory(folder);
            // One quad becomes two triangles, which is the 6 indices checked below.
            System.IO.File.WriteAllText(folder + "quad.obj", "o Quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n");
            using (new AppRun(new string[0]))
            {
                // The harness's file: its folder and model name in place of its D:/Assets/3DModel/Monika.glb.
                var harness = new GameObject("TestLoadLocalModel");
                harness.SetActive(false);
                TestLoadLocalModel loader = harness.AddComponent<TestLoadLocalModel>();
                // Both private fields are set while the object is inactive, so the harness reads
                // them when it starts.
                typeof(TestLoadLocalModel).GetField("path", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(loader, folder);
                typeof(TestLoadLocalModel).GetField("modelname", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(loader, "quad.obj");
                harness.SetActive(true);
                UnityHost.Run(3);

                // The harness loads a copy, temp.obj, written next to the given file, and the
                // loaded object carries the copy's name.
                Assert.True(System.IO.File.Exists(folder + "temp.obj"));
                MeshFilter mesh = GameObject.Find("temp").GetComponentInChildren<MeshFilter>();
                Assert.Equal(6, mesh.sharedMesh.triangles.Length);
            }
            System.IO.Directory.Delete(folder, true);
        }

        [Fact]
        public void TheAssetBundleHarnessOpensTheBundleFileItIsGivenListsItsObjectsWhenItsObjectIsMissingAndUnloadsIt()
        {
            // A random name under the temp folder keeps this run's file apart from any other.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + "_windows.ab");
            System.IO.File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            using (var app = new AppRun(new string[0]))
            {
                // The bundle file as the harness's scene sets it.
                var harness = new GameObject("TestLoadAssetBoundle");
                harness.SetActive(false);
                TestLoadAssetBoundle loader = harness.AddComponent<TestLoadAssetBoundle>();
                typeof(TestLoadAssetBoundle).GetField("bundlePath", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(loader, file);
                harness.SetActive(true);
                UnityHost.Run(3);

                // The log must show both the failed lookup of the named object and the list of
                // object names the harness prints when that lookup fails.
                Assert.Contains("Can not find object by name demomodel2019", app.Log);
                Assert.Contains("Object names in assetbundle: ", app.Log);
                // Once the harness is done, no asset bundle stays loaded.
                Assert.Empty(AssetBundle.GetAllLoadedAssetBundles());
            }
            System.IO.File.Delete(file);
        }
    }
}
