#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the viewer's in-room canvas comes in with the room states.
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using VRMeeting.Tests.Viewer;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class MeetingMinutesTests
    {
        /// <summary>The receiving side only: nothing in the program sends the host's start/stop message, so Bob's client
        /// sends it as the host's program would.</summary>
        [Fact]
        public void AViewerIsToldWhileTheHostRecordsTheMeetingMinutes()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                OnlineRoomCanvasTests.EnterTheRoomAsViewer(app);
                Transform toast = null;
                Assert.True(UnityHost.RunUntil(() => (toast = Object.FindObjectOfType<OnlineRoomStateCanvasController>()?.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == "HostMeetingMinutes")) != null, 100));
                VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false, joinRoom: true);

                GameObject warning = (GameObject)typeof(OnlineRoomStateCanvasView).GetField("meetingMinutesWarningObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .GetValue(Object.FindObjectOfType<OnlineRoomStateCanvasView>());

                bob.SendStartRecordingMeetingMinutesMessage();
                Assert.True(UnityHost.RunUntil(() => toast.gameObject.activeSelf && warning.activeSelf, 100));
                bob.SendStopRecordingMeetingMinutesMessage();
                Assert.True(UnityHost.RunUntil(() => !warning.activeSelf, 100));
            }
            PhotonServerStandIn.Reset();
        }
    }
}
#endif
