/*
 * Tests private talk between users who all share one process, driven through the event bus and
 * menu buttons. Each private talk message switches the signed-in user to its receiver before the
 * manager handles it, so a single process can play both sides. Each test invites through the
 * interaction menu, presses confirm or cancel on the PrivateTalkMenuController found by its
 * status, and checks the menus' statuses, the recorded start events and the voice interest group.
 */
using System;
using System.Linq;
using CommonComponent;
using Photon.Voice.PUN;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Menu.PrivateTalk;
using VRMeeting.PrivateTalk;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class PrivateTalkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own room, which
        /// Dispose closes.
        /// </summary>
        private readonly CollabRoom room = new CollabRoom();

        public PrivateTalkTests()
        {
            // The process has one "me": a private talk message is handled as the user it is sent to (the other one).
            EventBus.StartListeningEvent<VRMeetingPrivateTalkInviteEvent>(AsReceiver);
            EventBus.StartListeningEvent<VRMeetingPrivateTalkResponseEvent>(AsReceiver);
            EventBus.StartListeningEvent<VRMeetingPrivateTalkEstablishEvent>(AsReceiver);
            EventBus.StartListeningEvent<VRMeetingPrivateTalkStatusEvent>(AsReceiver);
            // ...before the private talk manager handles it.
            VRMeetingPrivateTalkManager.instance.enabled = false;
            VRMeetingPrivateTalkManager.instance.enabled = true;
            // PrivateTalkStartEvent instances are collected into room.Events from here on, which
            // the first two tests read.
            room.Record<PrivateTalkStartEvent>();
        }

        /// <summary>
        /// Removes the same four handlers that the constructor added, so later tests no longer
        /// switch users on these events.
        /// </summary>
        public void Dispose()
        {
            EventBus.StopListeningEvent<VRMeetingPrivateTalkInviteEvent>(AsReceiver);
            EventBus.StopListeningEvent<VRMeetingPrivateTalkResponseEvent>(AsReceiver);
            EventBus.StopListeningEvent<VRMeetingPrivateTalkEstablishEvent>(AsReceiver);
            EventBus.StopListeningEvent<VRMeetingPrivateTalkStatusEvent>(AsReceiver);
            room.Dispose();
        }

        /// <summary>
        /// Picks the receiver from the sender alone: "ann" maps to "bob", and any other sender maps
        /// to "ann". For example, Carol's invite signs in "ann".
        /// </summary>
        internal static void AsReceiver(VRMeetingMultiplayerBaseEvent theEvent)
        {
            CollabRoom.SignIn(theEvent.senderPlayerId == "ann" ? "bob" : "ann");
        }

        /// <summary>
        /// Single throws unless exactly one menu has the status, so each lookup also asserts that
        /// the status is unique.
        /// </summary>
        private static PrivateTalkMenuController Menu(PrivateTalkStatus status)
        {
            return UnityEngine.Object.FindObjectsOfType<PrivateTalkMenuController>().Single(m => m.Status == status);
        }

        /// <summary>
        /// The tests treat 0 as speaking to the whole room and any other value as a private group.
        /// </summary>
        private static byte VoiceGroup
        {
            get { return PhotonVoiceNetwork.Instance.PrimaryRecorder.InterestGroup; }
        }

        // The inviter points at the invitee's avatar and presses the interaction menu's private talk button.
        private static void Invite(string inviter, string invitee)
        {
            CollabRoom.SignIn(inviter);
            // The third argument opens the interaction menu, aimed at the invitee's avatar with
            // the right hand.
            EventBus.TriggerEvent(new InteractionMenuEvent(invitee, Hand.RIGHT, true));
            UnityEngine.Object.FindObjectOfType<InteractionMenuController>().transform.Find("privateTalkButton").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
            // Lets the invite travel before callers look for the two menus.
            UnityHost.Run(2);
        }

        [Fact]
        public void BobAcceptsAnnsInvitationTheirVoiceGoesToAGroupOfTheirOwnWhileNotHeldUntilBobEndsTheTalk()
        {
            Invite("ann", "bob");
            PrivateTalkMenuController annMenu = Menu(PrivateTalkStatus.WaitingForResponse);
            // Both users' menus live in this one process: Ann's waits for an answer while Bob's
            // shows the invite.
            PrivateTalkMenuController bobMenu = Menu(PrivateTalkStatus.ReceivedInvite);
            // The menu follows the head a metre below the eyes (its height offset).
            Assert.Equal(VRSystem.instance.HmdManager.CameraHeadObj.transform.position.y - 1f, annMenu.transform.position.y, 3);

            // AsReceiver left "bob" signed in, but this sets it explicitly because the button acts
            // as whoever is signed in.
            CollabRoom.SignIn("bob");
            bobMenu.transform.Find("PrivateTalkMenuView/confirmButton").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
            Assert.Equal((PrivateTalkStatus.StartPrivateTalk, PrivateTalkStatus.StartPrivateTalk), (annMenu.Status, bobMenu.Status));
            // Bob's start event is recorded before Ann's.
            Assert.Equal(new[] { "bob", "ann" }, room.Events.OfType<PrivateTalkStartEvent>().Select(e => e.userId));
            Assert.NotEqual(0, VoiceGroup);
            // Both menus must hold the same group id so the two users hear each other.
            Assert.Equal(annMenu.VoiceGroupId, bobMenu.VoiceGroupId);

            // Ann holds the talk (both speak to the room again), then resumes it.
            CollabRoom.SignIn("ann");
            Login.SignInTests.Press(annMenu, "PrivateTalkMenuView/confirmButton");
            Assert.Equal((PrivateTalkStatus.HoldPrivateTalk, PrivateTalkStatus.HoldPrivateTalk), (annMenu.Status, bobMenu.Status));
            Assert.Equal(0, VoiceGroup);
            // Ann signs in again because the hold message just switched the user to Bob through
            // AsReceiver.
            CollabRoom.SignIn("ann");
            Login.SignInTests.Press(annMenu, "PrivateTalkMenuView/confirmButton");
            Assert.Equal(PrivateTalkStatus.StartPrivateTalk, bobMenu.Status);
            // After resuming, the recorder returns to the group id the menus share.
            Assert.Equal(annMenu.VoiceGroupId, VoiceGroup);

            CollabRoom.SignIn("bob");
            // Cancelling during a started talk ends it rather than holding it, so Ann's side shows
            // ChannelDisconnected.
            Login.SignInTests.Press(bobMenu, "PrivateTalkMenuView/cancelButton");
            Assert.Equal(PrivateTalkStatus.ChannelDisconnected, annMenu.Status);
            Assert.Equal(0, VoiceGroup);
            Assert.False(VRMeetingPrivateTalkManager.instance.IsPrivateTalking());
        }

        [Fact]
        public void BobDeclinesAndAnnsMenuShowsTheRefusalWithoutATalk()
        {
            Invite("ann", "bob");
            PrivateTalkMenuController annMenu = Menu(PrivateTalkStatus.WaitingForResponse);

            CollabRoom.SignIn("bob");
            Login.SignInTests.Press(Menu(PrivateTalkStatus.ReceivedInvite), "PrivateTalkMenuView/cancelButton");
            Assert.Equal(PrivateTalkStatus.RejectedPrivateTalk, annMenu.Status);
            // The text is compared with the localized string, so the check holds in whatever
            // language is loaded.
            string rejected = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_PrivateTalk_RejectedPrivateTalk");
            Assert.Contains(annMenu.GetComponentsInChildren<TMPro.TMP_Text>(true), t => t.text == rejected);
            Assert.Equal(0, VoiceGroup);
            Assert.Empty(room.Events.OfType<PrivateTalkStartEvent>());
            // The refusal shows for a while, then the menu closes.
            Assert.True(UnityHost.RunUntil(() => !annMenu.gameObject.activeSelf, 600));
        }

        [Fact]
        public void AnnAcceptingCarolsInvitationDeclinesBobsThatCameAtTheSameTime()
        {
            // A second multiplayer manager in the same process stands in for Carol's client.
            VRMeeting.Multiplayer.VRMeetingMultiplayerManager carol = new GameObject("CarolClient").AddComponent<VRMeeting.Multiplayer.VRMeetingMultiplayerManager>();
            CollabRoom.Join(carol, "carol");
            Invite("bob", "ann");
            PrivateTalkMenuController bobMenu = Menu(PrivateTalkStatus.WaitingForResponse);
            CollabRoom.SignIn("carol");
            // Carol sends her invite straight through her manager, without using the menu.
            carol.SendPrivateTalkInviteMessage("ann");
            UnityHost.Run(10);
            // Ann now has two pending invite menus, one from Bob and one from Carol.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PrivateTalkMenuController>().Count(m => m.Status == PrivateTalkStatus.ReceivedInvite));

            CollabRoom.SignIn("ann");
            // Carol's menu is picked out by a label whose text is her user id.
            Login.SignInTests.Press(UnityEngine.Object.FindObjectsOfType<PrivateTalkMenuController>().Single(m => m.Status == PrivateTalkStatus.ReceivedInvite
                && m.GetComponentsInChildren<TMPro.TMP_Text>(true).Any(t => t.text == "carol")), "PrivateTalkMenuView/confirmButton");
            UnityHost.Run(10);
            // Accepting one pending invite declines the other.
            Assert.Equal(PrivateTalkStatus.RejectedPrivateTalk, bobMenu.Status);
            // Bob's invitation menu is closed; Carol's waits for her program to open their voice group.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PrivateTalkMenuController>(), m => m.Status == PrivateTalkStatus.ReceivedInvite);
        }

        [Fact]
        public void WhileAnnTalksWithBobCarolsInvitationIsDeclinedWithoutAMenuAndAnnCannotInviteCarol()
        {
            Invite("ann", "bob");
            CollabRoom.SignIn("bob");
            Login.SignInTests.Press(Menu(PrivateTalkStatus.ReceivedInvite), "PrivateTalkMenuView/confirmButton");
            VRMeeting.Multiplayer.VRMeetingMultiplayerManager carol = new GameObject("CarolClient").AddComponent<VRMeeting.Multiplayer.VRMeetingMultiplayerManager>();
            CollabRoom.Join(carol, "carol");
            // Recording starts only after the Ann–Bob talk is set up, so WaitFor returns the
            // response to Carol's invite.
            room.Record<VRMeetingPrivateTalkResponseEvent>();

            carol.SendPrivateTalkInviteMessage("ann");
            // A user already in a talk refuses a new invite automatically, without showing a menu.
            Assert.False(room.WaitFor<VRMeetingPrivateTalkResponseEvent>().isAllowed);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PrivateTalkMenuController>(), m => m.Status == PrivateTalkStatus.ReceivedInvite);

            Invite("ann", "carol");
            // Ann's invite opens no waiting menu while she is still talking with Bob.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PrivateTalkMenuController>(), m => m.Status == PrivateTalkStatus.WaitingForResponse);
        }
    }
}
