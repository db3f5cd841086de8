#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the teleporter's states come in with the avatar room classes (see there).
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Teleport;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class TeleportTests
    {
        /// <summary>Job 3: in VR the touchpad (the PC's middle mouse button) shows the teleport arc while held, and the
        /// host's group teleport puts the user on the host's spot, facing the host's way.</summary>
        [Fact]
        public void TouchpadAimsWithTheArcAndTheHostsGroupTeleportMovesTheUser()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<Teleporter>() != null, 2000), "no teleporter");
                UnityHost.Run(2);
                bool searching = false;
                EventBus.StartListeningEvent<StartSearchingTeleportingPointEvent>(e => searching = true);
                Input.SetMouseButton(2, true);
                UnityHost.Run(3);
                Assert.True(searching);
                Assert.NotNull(GameObject.Find("ParabolaArc"));
                Input.SetMouseButton(2, false);
                UnityHost.Run(2);

                EventBus.TriggerEvent(new HostControlBeRequestedToGroupTeleportEvent(3f, 0f, 4f, 0f, 90f, 0f, "Stage"));
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Assert.Equal(3f, head.position.x, 2);
                Assert.Equal(4f, head.position.z, 2);
                Assert.Equal(90f, Vector3.SignedAngle(Vector3.forward, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up), 0);
            }
        }
    }
}
#endif
