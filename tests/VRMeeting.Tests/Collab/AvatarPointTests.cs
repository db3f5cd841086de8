/*
 * Drives one pointing sequence through the shared room fixture, with mouse button 0 standing in
 * for the right trigger. It waits for Bob's avatar, then aims the right controller at his body
 * collider, which must raise the name-card event. A press then opens the interaction menu. The
 * hand is aimed first at the menu and then at its private-talk button, and enough frames run
 * between steps for the pointer and the menu to react. The last press must leave exactly one
 * private-talk menu waiting for Bob's answer.
 */
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.NameCard;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Menu.PrivateTalk;
using VRMeeting.PrivateTalk;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    /// <summary>
    /// In the meeting room (entered through the room states, so Bob has an avatar) Ann points her right controller's laser
    /// at Bob's avatar: his name card shows; her trigger press opens the interaction menu; pointing at its private talk button
    /// (the menu stays open) and pulling the trigger invites him.
    /// </summary>
    public class AvatarPointTests
    {
        [Fact]
        public void AnnPointsAtBobsAvatarAndPressesTheInteractionMenuOpensAndItsPrivateTalkButtonInvitesBob()
        {
            using (var room = new WindowsRoom(true))
            {
                // Bob's entry only appears once the room states have made his avatar, so indexing
                // "bob" before this wait would throw.
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600));
                // The laser is aimed at this collider under Bob's head transform, not at the
                // avatar root.
                Transform body = VRMeetingAvatarManager.instance.OtherPlayersAvatars["bob"].hmd.Find("BodyCollider");
                // Called with false before any pointing, as the host control tests' pointing
                // helper also does, so the controller presses below are acted on.
                IInputManager.DisableInput(false);
                // Ann stands two metres in front of Bob.
                VRSystem.instance.CameraRigRoot.transform.position = new Vector3(0f, 0f, -2f);
                // Recording must start before the controller is moved, or a name-card event raised
                // on the first frame would never reach WaitFor.
                room.Record<ForceShowNameCardEvent>();
                // Puts the controller one metre along +z from the collider, facing -z, so its ray
                // runs straight back into Bob's collider.
                VRSystem.instance.RightControllerManager.ControllerObj.transform.SetPositionAndRotation(body.position + Vector3.forward, Quaternion.LookRotation(Vector3.back));
                Assert.Equal("bob", room.WaitFor<ForceShowNameCardEvent>().targetUserId);

                // The button is held across two frames so the press is seen, then released before
                // the menu is handled.
                Input.SetMouseButton(0, true);
                UnityHost.Run(2);
                Input.SetMouseButton(0, false);
                // The menu opens between her and Bob; it stays open while her pointer is on it.
                InteractionMenuController menu = Object.FindObjectOfType<InteractionMenuController>();
                // The hand is moved to the head and turned toward the menu's centre, so the
                // pointer rests on the menu while frames run.
                Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
                hand.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                hand.rotation = Quaternion.LookRotation(menu.transform.position - hand.position);
                // 150 frames of hovering, so the next check shows the menu stays open, not only
                // that it opened.
                UnityHost.Run(150);
                Assert.True(menu.gameObject.activeSelf);
                // She points at its private talk button (the menu stays open) and pulls the trigger.
                Transform button = menu.transform.Find("privateTalkButton");
                // Faces the laser along the button's forward axis so its ray can strike the button
                // head-on.
                hand.rotation = Quaternion.LookRotation(button.forward);
                // Moves the hand by the gap between the laser origin and a point one unit behind
                // the button. For a button at (0,1,2) facing +z, the laser origin ends at (0,1,1),
                // one metre short and pointing straight at it. The origin is taken from the
                // pointer child because it sits offset from the controller.
                hand.position += button.position - button.forward - hand.GetComponentInChildren<ILaserPointer>().transform.position;
                UnityHost.Run(150);
                Assert.True(menu.gameObject.activeSelf);
                Input.SetMouseButton(0, true);
                UnityHost.Run(2);
                Input.SetMouseButton(0, false);
                UnityHost.Run(2);
                // Exactly one private-talk menu may be waiting: none means no invite went out, and
                // two means the press was handled twice.
                Assert.Single(Object.FindObjectsOfType<PrivateTalkMenuController>(), m => m.Status == PrivateTalkStatus.WaitingForResponse);
            }
        }
    }
}
