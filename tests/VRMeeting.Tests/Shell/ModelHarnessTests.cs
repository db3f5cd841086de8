using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Tests.Windows;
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
                    Assert.True(UnityHost.RunUntil(() => opened.Count > 0, 600));
                }
                finally
                {
                    EventBus.StopListeningEvent(onOpen);
                }
            }

            Assert.Equal("chair_windows.ab", Assert.Single(opened).filename);
        }
    }
}
