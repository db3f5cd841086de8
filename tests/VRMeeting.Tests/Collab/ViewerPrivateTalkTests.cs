#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the viewer's in-room canvas comes in with the room states.
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Multiplayer;
using VRMeeting.NoneVR;
using VRMeeting.PrivateTalk;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class ViewerPrivateTalkTests
    {
        private static ViewerPrivateTalkMenuController Menu(PrivateTalkStatus status)
        {
            return Object.FindObjectsOfType<ViewerPrivateTalkMenuController>().Single(m => m.Status == status);
        }

        private static void Click(ViewerPrivateTalkMenuController menu, string button)
        {
            Assert.True(menu.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == button).gameObject.activeInHierarchy, button + " is hidden: no user can press it");
            menu.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == button).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }

        /// <summary>Ann, in the room as a viewer, pins Bob and invites him from his user action menu; her 2D private talk menu waits
        /// until Bob accepts on his, then both talk until Bob drops out.</summary>
        [Fact]
        public void AViewerInvitesFromTheUserActionMenuAndTalksOnceBobAcceptsUntilHeLeaves()
        {
            PhotonServerStandIn.Reset();
            try
            {
                using (var app = new AppRun(new[] { "--ViewerMode" }))
                {
                    EventBus.StartListeningEvent<VRMeetingPrivateTalkResponseEvent>(PrivateTalkTests.AsReceiver);
                    EventBus.StartListeningEvent<VRMeetingPrivateTalkEstablishEvent>(PrivateTalkTests.AsReceiver);
                    Viewer.OnlineRoomCanvasTests.EnterTheRoomAsViewer(app);
                    // The private talk manager listens after the test's "me" switch (the process has one "me").
                    VRMeetingPrivateTalkManager.instance.enabled = false;
                    VRMeetingPrivateTalkManager.instance.enabled = true;

                    // Bob's client joins once Ann's room is made (else its devices' player information goes out as his, and
                    // Ann's invitations to "bob" then find no player).
                    Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.SelfAvatar != null
                        && app.Log.Contains("[VRMeetingOnlineRoomState][DelaySendStopTransitionIntent][Enter]"), 600), "room not made");
                    VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false, joinRoom: true);

                    // Ann clicks Bob: his user action menu; its pin button pins him, its private talk button invites him.
                    CollabRoom.SignIn("ann");
                    ViewerModeUserPinEvent pin = null;
                    EventBus.StartListeningEvent<ViewerModeUserPinEvent>(e => pin = e);
                    EventBus.TriggerEvent(new ViewerModeOpenUserActionMenuEvent("bob", "bob", null));
                    Object.FindObjectOfType<ViewerUserActionMenuController>().transform.Find("pinButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    Assert.True(pin.userId == "bob" && pin.isPinned);
                    // Bob declines her first invitation with his menu's cancel: his menu closes, hers says so.
                    for (int invite = 0; invite < 2; invite++)
                    {
                        CollabRoom.SignIn("ann");
                        EventBus.TriggerEvent(new ViewerModeOpenUserActionMenuEvent("bob", "bob", null));
                        Object.FindObjectOfType<ViewerUserActionMenuController>().transform.Find("privateTalkButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                        if (invite == 0)
                        {
                            CollabRoom.SignIn("bob");
                            Click(Menu(PrivateTalkStatus.ReceivedInvite), "cancelButton");
                            Assert.True(UnityHost.RunUntil(() => Object.FindObjectsOfType<ViewerPrivateTalkMenuController>().Select(m => m.Status).SequenceEqual(new[] { PrivateTalkStatus.RejectedPrivateTalk }), 100), "not declined");
                            // The refusal shows for a while, then her menu closes; she invites him again.
                            Assert.True(UnityHost.RunUntil(() => Object.FindObjectsOfType<ViewerPrivateTalkMenuController>().Length == 0, 600), "refusal not closed");
                        }
                    }
                    ViewerPrivateTalkMenuController annMenu = Menu(PrivateTalkStatus.WaitingForResponse);
                    // Waiting for Bob: only her cancel shows, with its label.
                    Assert.Equal(new[] { "cancelOnlyButtonText" }, annMenu.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.name).Where(n => n.EndsWith("ButtonText")));
                    // Its minimize button keeps the full menu on the PC viewer (it minimizes on phones and tablets only).
                    annMenu.OnMinimumButtonClick();
                    Assert.True(annMenu.transform.Find("generalViewRoot").gameObject.activeSelf);
                    Assert.DoesNotContain("minimumNameText", annMenu.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.name));

                    CollabRoom.SignIn("bob");
                    Click(Menu(PrivateTalkStatus.ReceivedInvite), "confirmButton");
                    Assert.Equal(PrivateTalkStatus.StartPrivateTalk, annMenu.Status);
                    // Bob's menu talks too.
                    Assert.Equal(2, Object.FindObjectsOfType<ViewerPrivateTalkMenuController>().Count(m => m.Status == PrivateTalkStatus.StartPrivateTalk));
                    Assert.True(VRMeetingPrivateTalkManager.instance.IsPrivateTalking());

                    // Bob's program drops out of the room: Ann's talk with him ends.
                    bob.DisconnectToServer(true);
                    Assert.True(UnityHost.RunUntil(() => annMenu.Status == PrivateTalkStatus.ChannelDisconnected, 200));
                }
            }
            finally
            {
                EventBus.StopListeningEvent<VRMeetingPrivateTalkResponseEvent>(PrivateTalkTests.AsReceiver);
                EventBus.StopListeningEvent<VRMeetingPrivateTalkEstablishEvent>(PrivateTalkTests.AsReceiver);
                PhotonServerStandIn.Reset();
            }
        }
    }
}
#endif
