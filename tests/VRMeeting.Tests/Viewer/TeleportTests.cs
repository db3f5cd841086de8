#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the teleporter's states come in with the avatar room classes (see there).
using System.Linq;
using CommonComponent;
using UnityEngine;
using CommonComponent.HandTracking;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Start;
using VRMeeting.Teleport;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class TeleportTests
    {
        /// <summary>Job 3: in VR the host's group teleport puts the user on the host's spot, facing the host's way.</summary>
        [Fact]
        public void TheHostsGroupTeleportMovesTheUser()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                TeleporterUp();
                EventBus.TriggerEvent(new HostControlBeRequestedToGroupTeleportEvent(3f, 0f, 4f, 0f, 90f, 0f, "Stage"));
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Assert.Equal(3f, head.position.x, 2);
                Assert.Equal(4f, head.position.z, 2);
                Assert.Equal(90f, Vector3.SignedAngle(Vector3.forward, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up), 0);
            }
        }

        /// <summary>Job 3: in a room the touchpad (the PC's middle mouse button) held shows the teleport arc; aimed down at
        /// the room's floor (a teleportable object the start lays) it ends on it; letting go of the touchpad puts the user
        /// where the arc ended.</summary>
        [Fact]
        public void ArcAimedAtTheTeleportableFloorPutsTheUserWhereItEnds()
        {
            int before = TelemetryCollector.Collector.Received().Count;
            using (var app = new AppRun(new string[0], "Vive"))
            {
                SafeZoneTests.EnterTheRoom(app);
                TeleporterUp();
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                bool searching = false;
                EventBus.StartListeningEvent<StartSearchingTeleportingPointEvent>(e => searching = true);
                LineRenderer arc = AimTheArcAhead();
                Assert.True(searching);
                Vector3 end = arc.GetPosition(arc.positionCount - 1);
                Assert.Equal(VRSystem.instance.CameraRigRoot.transform.position.y, end.y, 2);
                Assert.True(end.z - head.position.z > 1f, "the arc does not reach ahead");
                Input.SetMouseButton(2, false);
                UnityHost.Run(2);
                Assert.Equal(end.x, head.position.x, 2);
                Assert.Equal(end.z, head.position.z, 2);
                // The telemetry times the user's first teleport from her spawn in the room.
                Assert.Single(TelemetryCollector.Collector.Received().Skip(before), r => r.Kind == "timing" && r.Fields["utl"] == "First teleport");
            }
        }

        /// <summary>Job 3: a finger swiped from left to right across the touchpad turns the user 45 degrees to the
        /// right, round where he stands.</summary>
        [Fact]
        public void SwipeAcrossTheTouchpadTurnsTheUser()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                TeleporterUp();
                HeadsetInput pad = (HeadsetInput)VRSystem.instance.Input;
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 standing = head.position;
                float heading = Vector3.SignedAngle(Vector3.forward, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up);
                foreach (float x in new[] { -0.6f, 0f, 0.6f })
                {
                    pad.Touch(Hand.RIGHT, new Vector2(x, 0.1f));
                    UnityHost.Run(2);
                }
                pad.Touch(Hand.RIGHT, null);
                UnityHost.Run(2);
                Assert.Equal(heading + 45f, Vector3.SignedAngle(Vector3.forward, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up), 1);
                Assert.Equal(standing.x, head.position.x, 2);
                Assert.Equal(standing.z, head.position.z, 2);
            }
        }

        /// <summary>Job 3: with joystick controllers (a Valve Index), the stick pushed to the left turns the user 45
        /// degrees to the left, once until the stick is let go.</summary>
        [Fact]
        public void IndexStickPushedLeftTurnsTheUserOnce()
        {
            using (new AppRun(new string[0], "Index"))
            {
                TeleporterUp();
                HeadsetInput stick = (HeadsetInput)VRSystem.instance.Input;
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                stick.Touch(Hand.RIGHT, new Vector2(-1f, 0f));
                UnityHost.Run(10);
                stick.Touch(Hand.RIGHT, null);
                UnityHost.Run(2);
                Assert.Equal(-45f, Vector3.SignedAngle(Vector3.forward, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up), 1);
            }
        }

        /// <summary>Job 3: with both sticks touched the last one aims; letting go of the other stick does not teleport,
        /// letting go of the aiming one puts the user where its arc ended.</summary>
        [Fact]
        public void WithBothSticksTouchedOnlyTheAimingOnesLetGoTeleports()
        {
            using (new AppRun(new string[0], "Index"))
            {
                TeleporterUp();
                TheRoomsFloor();
                HeadsetInput sticks = (HeadsetInput)VRSystem.instance.Input;
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 standing = head.position;
                VRSystem.instance.RightControllerManager.ControllerObj.transform.rotation = Quaternion.LookRotation(Vector3.forward - Vector3.up * 0.3f);
                sticks.Touch(Hand.LEFT, new Vector2(0f, 0.9f));
                UnityHost.Run(3);
                sticks.Touch(Hand.RIGHT, new Vector2(0f, 0.9f));
                UnityHost.Run(3);
                LineRenderer arc = GameObject.Find("ParabolaArc").GetComponent<LineRenderer>();
                Vector3 end = arc.GetPosition(arc.positionCount - 1);
                sticks.Touch(Hand.LEFT, null);
                UnityHost.Run(2);
                Assert.Equal(standing.z, head.position.z, 2);
                sticks.Touch(Hand.RIGHT, null);
                UnityHost.Run(2);
                Assert.Equal(end.x, head.position.x, 2);
                Assert.Equal(end.z, head.position.z, 2);
            }
        }

        /// <summary>Job 3: the arc aimed at a floor that is not teleportable ends on it, but letting go of the touchpad
        /// leaves the user where he stands.</summary>
        [Fact]
        public void ArcAimedAtANonTeleportableFloorLeavesTheUserWhereHeStands()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                TeleporterUp();
                TheRoomsFloor(TeleportingTag.NONE);
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 standing = head.position;
                LineRenderer arc = AimTheArcAhead();
                Assert.Equal(VRSystem.instance.CameraRigRoot.transform.position.y, arc.GetPosition(arc.positionCount - 1).y, 2);
                Input.SetMouseButton(2, false);
                UnityHost.Run(2);
                Assert.Equal(standing.x, head.position.x, 2);
                Assert.Equal(standing.z, head.position.z, 2);
            }
        }

        /// <summary>Job 3: in a VR room the rig keeps the user on the floor; Bob's avatar, made where his client has
        /// not put it yet (at Ann's feet), is not ground: Ann is not lifted onto it (her view would fade while she moves).</summary>
        [Fact]
        public void AnotherUsersAvatarAtHerFeetDoesNotLiftTheUserOffTheFloor()
        {
            Photon.Realtime.PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                SafeZoneTests.EnterTheRoom(app);
                TeleporterUp();
                TheRoomsFloor();
                float feet = VRSystem.instance.CameraRigRoot.transform.position.y;
                Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false).JoinRoom(Multiplayer.RoomFlowTests.Room);
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
                UnityHost.Run(10);
                Assert.Equal(feet, VRSystem.instance.CameraRigRoot.transform.position.y, 3);
            }
            Photon.Realtime.PhotonServerStandIn.Reset();
        }

        // The started program's teleporter is made; two frames on.
        private static void TeleporterUp()
        {
            Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<Teleporter>() != null, 2000), "no teleporter");
            UnityHost.Run(2);
        }

        // The right hand at the head, pointed ahead and a little down; the touchpad (middle mouse) held: the arc shows.
        private static LineRenderer AimTheArcAhead()
        {
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            hand.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            hand.rotation = Quaternion.LookRotation(Vector3.forward - Vector3.up * 0.3f);
            Input.SetMouseButton(2, true);
            UnityHost.Run(3);
            return GameObject.Find("ParabolaArc").GetComponent<LineRenderer>();
        }

        // The room's floor as the room scene holds it: a teleport area on the teleport layer, its top at the rig's feet.
        // In a room it is the one the start lays with the big screens (BigScreens.cs), given the tag.
        internal static void TheRoomsFloor(TeleportingTag tag = TeleportingTag.Valid)
        {
            GameObject floor = GameObject.Find("RoomFloor");
            if (floor == null)
            {
                floor = new GameObject("Floor");
                floor.layer = LayerMask.NameToLayer("Teleport");
                floor.transform.position = VRSystem.instance.CameraRigRoot.transform.position - Vector3.up * 0.05f;
                floor.AddComponent<BoxCollider>().size = new Vector3(40f, 0.1f, 40f);
                floor.AddComponent<TeleportableObject>();
            }
            floor.GetComponent<TeleportableObject>().CurrentTeleportingTag = tag;
        }

        /// <summary>Job 3: a tracked hand's pinch held for half a second starts aiming the teleport (the arc shows);
        /// letting go ends the aiming and puts the user where the arc ended on the floor.</summary>
        [Fact]
        public void HeldPinchOfATrackedHandAimsTheTeleportAndLettingGoLandsTheUser()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                TeleporterUp();
                bool searching = false;
                bool stopped = false;
                EventBus.StartListeningEvent<StartSearchingTeleportingPointEvent>(e => searching = true);
                EventBus.StartListeningEvent<StopSearchingTeleportingPointEvent>(e => stopped = true);
                HeadsetHand hand = (HeadsetHand)HandTrackingSystem.instance.RightHandManager;
                // The hand is seen raised in front of the head (a hand held low does not teleport) and pinches.
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                hand.transform.position = head.position + head.forward * 0.4f - Vector3.up * 0.2f;
                hand.transform.rotation = Quaternion.LookRotation(Vector3.forward - Vector3.up * 0.3f);
                TheRoomsFloor();
                hand.Detected = true;
                hand.Pinching = true;
                UnityHost.Run(10);
                Assert.False(searching);
                Assert.True(UnityHost.RunUntil(() => searching, 100), "pinch held, no aiming");
                UnityHost.Run(2);
                LineRenderer arc = GameObject.Find("ParabolaArc").GetComponent<LineRenderer>();
                Vector3 end = arc.GetPosition(arc.positionCount - 1);
                hand.Pinching = false;
                UnityHost.Run(2);
                Assert.True(stopped);
                Assert.Equal(end.x, head.position.x, 2);
                Assert.Equal(end.z, head.position.z, 2);
            }
        }

        /// <summary>Job 3: aiming with a pinch, the tracked hand dropped down at the user's right side turns him 45
        /// degrees to the right when the pinch lets go, instead of teleporting.</summary>
        [Fact]
        public void PinchLetGoWithTheHandDownAtTheRightTurnsTheUser()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                TeleporterUp();
                bool searching = false;
                EventBus.StartListeningEvent<StartSearchingTeleportingPointEvent>(e => searching = true);
                HeadsetHand hand = (HeadsetHand)HandTrackingSystem.instance.RightHandManager;
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 standing = head.position;
                hand.transform.position = head.position + head.forward * 0.4f - Vector3.up * 0.2f;
                hand.Detected = true;
                hand.Pinching = true;
                Assert.True(UnityHost.RunUntil(() => searching, 100), "pinch held, no aiming");
                hand.transform.position = head.position + head.right * 0.5f - Vector3.up * 0.6f + head.forward * 0.1f;
                UnityHost.Run(2);
                hand.Pinching = false;
                UnityHost.Run(2);
                Assert.Equal(45f, Vector3.SignedAngle(Vector3.forward, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up), 1);
                Assert.Equal(standing.x, head.position.x, 2);
                Assert.Equal(standing.z, head.position.z, 2);
            }
        }
    }
}
#endif
