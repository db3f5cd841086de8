using HTCMoviePlayer;
using UnityEngine;
using VRMeeting.SyncMenu.Sharing360VideoShortCut;
using Xunit;

namespace VRMeeting.Tests.Media
{
    public class Video360Tests
    {
        [Fact]
        public void SomeoneElsesShared360VideoGetsAShortCutThatJoinsIt()
        {
            UnityHost.Reset();
            var sphere = new GameObject("Video360Sphere").AddComponent<Video360SphereManager>();
            var prefab = new GameObject("Sharing360VideoShortCut");
            prefab.AddComponent<SyncMenuSharing360VideoHandler>();
            var spawn = new GameObject("Spawn").transform;
            var menu = new GameObject("SyncMenu");
            menu.SetActive(false);
            var shortCut = menu.AddComponent<PDSSharing360VideoShortCut>();
            RemoteDesktopTests.Wire(shortCut, "sharing360VideoShortCutPrefab", prefab);
            RemoteDesktopTests.Wire(shortCut, "sharing360VideoSpawnTransform", spawn);
            menu.SetActive(true);
            Assert.Equal(0, spawn.childCount);

            // Bob publishes his 360 video.
            sphere.SetOwnerName("Bob");
            sphere.SetIsPublishShow(true);
            Assert.Equal(1, spawn.childCount);
            spawn.GetChild(0).GetComponent<SyncMenuSharing360VideoHandler>().OnJoinBtnClicked();
            Assert.True(sphere.IsShow);
            Assert.True(sphere.IsPublished);

            sphere.SetIsPublishShow(false);
            UnityHost.Run(1);
            Assert.Equal(0, spawn.childCount);
            UnityHost.Reset();
        }
    }
}
