#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the portal device comes in with the room states (see there).
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using VRMeeting.Multiplayer;
using UnityEngine;
using VRMeeting.Altatro.UI;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class AltatroPortalTests
    {
        /// <summary>Job 4: in a VR room the portal device shows the Altatro pod in front of the user; pressing it
        /// closes the pod and opens the portal where the pod stood, at the user's head height; pulling the portal's
        /// ring in closes the portal and brings the pod back.</summary>
        [Fact]
        public void PressingThePodOpensThePortalWhereItStoodAndPullingItsRingInClosesIt()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                SafeZoneTests.EnterTheRoom(app);
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 podSpot;
                AltatroPortalTransitionHelper portal = OpenThePortal(out podSpot);
                Assert.Equal(1f, Vector3.Distance(new Vector3(podSpot.x, 0f, podSpot.z), new Vector3(head.position.x, 0f, head.position.z)), 2);
                Assert.Null(Object.FindObjectOfType<AltatroPodController>());
                Assert.Equal(podSpot.x, portal.transform.position.x, 2);
                Assert.Equal(podSpot.z, portal.transform.position.z, 2);
                Assert.Equal(head.position.y - 0.1f, portal.transform.position.y, 2);

                // The user points the right controller at the portal's ring (it glows, the grab icon shows on it), grabs
                // it with the trigger and pulls it in toward the middle: the portal closes and the pod is back in
                // front of the user.
                Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
                hand.position = head.position;
                hand.rotation = Quaternion.LookRotation(portal.transform.position + portal.transform.right - hand.position);
                UnityHost.Run(2);
                Transform grabIcon = portal.GetComponentInChildren<AltatroPortalRingHoverBehaviorHelper>().transform.Find("grabIconGoRoot");
                Assert.Equal(1f, Vector3.Distance(grabIcon.position, portal.transform.position), 1);
                Assert.True(grabIcon.parent.Find("RingGlow").GetComponent<Renderer>().material.HasProperty("_AdditionalGlow"), "the ring does not glow");
                Input.SetMouseButton(0, true);
                UnityHost.Run(2);
                hand.rotation = Quaternion.LookRotation(portal.transform.position + portal.transform.right * 0.2f - hand.position);
                Assert.True(UnityHost.RunUntil(() => portal == null && Object.FindObjectOfType<AltatroPodController>() != null, 200), "portal not closed");
                Input.SetMouseButton(0, false);

                // She presses the pod again but turns the controller away from it before letting go: the portal opens.
                Assert.NotNull(OpenThePortal(out podSpot, () => hand.rotation = Quaternion.LookRotation(hand.position - podSpot)));
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 4: aiming the right controller at the open portal's preview and letting go of the trigger steps
        /// into the portal: the user leaves the room as by the leave button and is back in the lobby landing.</summary>
        [Fact]
        public void ReleasingTheTriggerWhileAimingAtThePortalLeavesTheRoomForTheLobby()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                SafeZoneTests.EnterTheRoom(app);
                Vector3 podSpot;
                AltatroPortalTransitionHelper portal = OpenThePortal(out podSpot);
                Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
                hand.position = portal.transform.position - portal.transform.forward * 1.5f;
                hand.rotation = Quaternion.LookRotation(portal.transform.position - hand.position);
                UnityHost.Run(2);
                Assert.False(app.Reached(VRMeetingStateEnum.RoomDisconnectionState));
                Input.SetMouseButton(0, true);
                UnityHost.Run(1);
                Input.SetMouseButton(0, false);
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.NewLobbyLandingState), 2000), "stuck in " + app.State);
                Assert.Contains("OnlineRoomState -> RoomDisconnectionState", app.StateChanges);
                Assert.False(VRMeetingMultiplayerManager.instance.IsInRoom());
            }
            PhotonServerStandIn.Reset();
        }

        // The user points the right controller at the pod the portal device shows in front of them and presses and
        // lets go of the trigger (after turnAway, if given): the portal opens where it stood.
        private static AltatroPortalTransitionHelper OpenThePortal(out Vector3 podSpot, System.Action turnAway = null)
        {
            AltatroPodController pod = null;
            Assert.True(UnityHost.RunUntil(() => (pod = Object.FindObjectOfType<AltatroPodController>()) != null, 200), "no pod");
            podSpot = pod.transform.position;
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            hand.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            hand.rotation = Quaternion.LookRotation(podSpot - hand.position);
            UnityHost.Run(2);
            // The pointer on the pod plays its hover animation, the trigger pressed on it its pressed one.
            Animation podAnimation = pod.transform.Find("PodModel").GetComponent<Animation>();
            Assert.True(podAnimation.IsPlaying("PodHover"));
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            Assert.True(podAnimation.IsPlaying("PodPressed"));
            if (turnAway != null)
            {
                turnAway();
                UnityHost.Run(2);
            }
            Input.SetMouseButton(0, false);
            AltatroPortalTransitionHelper portal = null;
            Assert.True(UnityHost.RunUntil(() => (portal = Object.FindObjectOfType<AltatroPortalTransitionHelper>()) != null, 200), "no portal");
            UnityHost.Run(2);
            return portal;
        }
    }
}
#endif
