/*
 * Checks that subregion tracking follows the headset and silences room media while the user is in
 * another region. The test builds a garden subregion at run time the way the room scene would hold
 * it, moves the head in and out, and reads the current region and the playing movie's volume. It
 * then leaves the room from inside the garden and checks the leave telemetry record and that the
 * region is reset.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using CommonComponent;
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.RoomSubregion;
using VRMeeting.Start;
using VRMeeting.Tests.Media;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class SubregionTests
    {
        /// <summary>Job 4: a movie playing in the room's main space goes silent while the user stands in the garden
        /// subregion and is heard again once the user walks back out; leaving the room forgets the subregion.</summary>
        [Fact]
        public void MovieIsSilentWhileTheUserIsInAnotherSubregion()
        {
            // Serves a one-segment playlist locally; url is what the movie window opens.
            using (var server = MovieWindowTests.ServePlaylist("talk.mp4", "#EXTM3U\n#EXTINF:40.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom(true))
            {
                HTCMoviePlayer.MovieTexture movie = null;
                // Keeps the texture the window's player creates, so its volume can be read
                // directly.
                HTCMoviePlayer.MovieTextureManager.Instance.Created += (key, texture) => movie = texture;
                PDSContentWindowMovMenuController window = MovieWindowTests.OpenMovie(room, url, "talk.mp4");
                Assert.True(UnityHost.RunUntil(() => window.IsPlay, 600));
                // A non-zero volume here shows that the later zero comes from the subregion and
                // not from a silent start.
                Assert.True(movie.GetVolume() > 0f);

                // The room's garden subregion, 10 m to the side (as the room scene holds it).
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                GameObject garden = new GameObject("Garden");
                // Kept inactive until its private fields are set through reflection, so the
                // device's start-up already sees the region id and collider.
                garden.SetActive(false);
                garden.transform.SetParent(VRMeetingSubregionManager.instance.transform, false);
                // With the box 4 m wide (2 m either side of its centre) and placed 10 m away, the
                // starting head position lies outside it.
                garden.transform.position = head.position + Vector3.right * 10f;
                BoxCollider area = garden.AddComponent<BoxCollider>();
                area.size = new Vector3(4f, 4f, 4f);
                SubregionDevice device = garden.AddComponent<SubregionDevice>();
                typeof(SubregionDevice).GetField("regionId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(device, "Garden");
                typeof(SubregionDevice).GetField("regionCollider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(device, area);
                // The room scene lists the garden among the spatial voice regions.
                VRMeetingUserSubregionManager.instance.spatialVoiceRegionIds.Add("Garden");
                garden.SetActive(true);
                UnityHost.Run(2);

                Vector3 start = head.position;
                // The head moved to the box's centre is inside the garden.
                head.position = garden.transform.position;
                UnityHost.Run(2);
                Assert.Equal("Garden", VRMeetingUserSubregionManager.instance.CurrentSelfRegion);
                Assert.Equal(0f, movie.GetVolume());

                head.position = start;
                UnityHost.Run(2);
                // An empty string means the user is in no subregion.
                Assert.Equal("", VRMeetingUserSubregionManager.instance.CurrentSelfRegion);
                Assert.True(movie.GetVolume() > 0f, "still silent");

                // Leaving the meeting from the garden after a second and a half there: the leave record carries the
                // time stayed in the garden; the next room starts outside every subregion.
                head.position = garden.transform.position;
                // The 90 frames stand for the second and a half spent in the garden.
                UnityHost.Run(90);
                // Counted first, so that only the records produced by leaving are inspected.
                int before = TelemetryCollector.Collector.Received().Count;
                room.App.GoThrough(VRMeetingStateEnum.RoomDisconnectionState, VRMeetingStateEnum.UnloadRoomResourceState);
                Assert.Equal("", VRMeetingUserSubregionManager.instance.CurrentSelfRegion);
                // Single fails if leaving produced no leave record or more than one.
                Assert.Equal("1", TelemetryCollector.Collector.Received().Skip(before).Single(r => r.Kind == "bi" && r.Fields["ev"] == "Leave room").Fields["a10"]);
            }
        }
    }
}
