#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the viewer's in-room canvas comes in with the room states.
using CommonComponent;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Multiplayer;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class ViewerHostLockTests
    {
        /// <summary>Ann, in the room as a viewer, has her teleport locked by the host: her double-click on the floor no
        /// longer moves her.</summary>
        [Fact]
        public void OnceTheHostLocksHerTeleportTheViewersDoubleClickDoesNotMoveHer()
        {
            PhotonServerStandIn.Reset();
            try
            {
                using (var app = new AppRun(new[] { "--ViewerMode" }))
                {
                    Viewer.OnlineRoomCanvasTests.EnterTheRoomAsViewer(app);
                    NoneLanneVoMoveController move = null;
                    Assert.True(UnityHost.RunUntil(() => (move = Object.FindObjectOfType<NoneLanneVoMoveController>()) != null, 100), "no move controller");
                    Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting.Teleport.Teleporter>() != null, 200), "no teleporter");
                    UnityHost.Run(5);
                    Viewer.TeleportTests.TheRoomsFloor();
                    OnlineRoomStateCanvasController canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>();
                    Viewer.OnlineRoomCanvasTests.CloseActionTutorial(canvas);

                    // Bob, the host, locks Ann's teleport; her room's host control device tells her canvas.
                    VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false, joinRoom: true);
                    CollabRoom.SignIn("ann");
                    bob.SendHostControlLockTeleportSingleUserMessage("ann", true);
                    Assert.True(UnityHost.RunUntil(() => canvas.IsHostLockTeleport, 200), "teleport not locked");

                    // Her double-click on the floor (as in OnlineRoomCanvasTests) is refused.
                    bool teleported = false;
                    EventBus.StartListeningEvent<ViewerModeAvatarTeleportEvent>(e => teleported = true);
                    Vector3 before = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                    Input.SetMousePosition(new Vector3(1000f, 444f, 0f));
                    UnityHost.Run(1);
                    for (int click = 1; click <= 2; click++)
                    {
                        move.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { clickCount = click, clickTime = Time.unscaledTime, position = Input.mousePosition });
                    }
                    Input.SetMousePosition(Vector3.zero);
                    UnityHost.Run(2);
                    Assert.False(teleported, "moved although locked");
                    Assert.Equal(before, VRSystem.instance.HmdManager.CameraHeadObj.transform.position);
                }
            }
            finally
            {
                PhotonServerStandIn.Reset();
            }
        }
    }
}
#endif
