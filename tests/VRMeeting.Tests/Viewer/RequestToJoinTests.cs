#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the online room canvas comes in with the room states (see there).
using System.Linq;
using agora_rtm;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class RequestToJoinTests
    {
        /// <summary>Ann signed in, in her own office in the viewer, as the lobby landing and the RTM office states set it
        /// for its owner.</summary>
        internal static void AnnInHerOfficeInTheViewer(AppRun app)
        {
            app.SettleInSignIn();
            EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.SelectVRNonVRModeState));
            Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 2000), "mode stuck in " + app.State);
            UnityHost.Run(30);
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = "ann";
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann");
            SocialManager.instance.SigninByMailAsync("ann@example.com", "secret1", r => { });
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("office-ann", "", MultiplayerServer.OfficialServer);
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "office-ann-token", creator = "ann", isPersonalOffice = true, maxNumberCanJoin = 4 });
            VRMeetingMultiplayerManager.instance.EnableRoomUserRole = true;
            VRMeetingMultiplayerManager.instance.CurrentRoomUserRole = RoomUserRole.Owner;
            VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.Contains("channel:office-ann OnJoinSuccess")), 600), "office channel not joined");
            // The avatar she got before the room is hers in it.
            Assert.True(VRMeetingAvatarManager.instance.SelfAvatar.avatarObj != null, "her avatar went with the lobby");
        }

        /// <summary>Job 2: Ann, in her office in the viewer, gets Bob's knock on the canvas's request-to-join menu
        /// with his name; accepting it lets Bob in (his knock is accepted), denying it refuses his knock.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OwnerInTheViewerAcceptsOrDeniesAKnockFromTheRequestToJoinMenu(bool accept)
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            try
            {
                AnnInHerOfficeInTheViewer(app);

                // Bob knocks on Ann's office from his lobby.
                bool? accepted = null;
                var bob = new RtmClient("local-rtm-app-id", new RtmClientEventHandler());
                try
                {
                    bob.Login("rtm-token-bob", "bob");
                    RtmCallManager calls = bob.GetRtmCallManager(new RtmCallEventHandler { OnLocalInvitationAccepted = (i, r) => accepted = true, OnLocalInvitationRefused = (i, r) => accepted = false });
                    LocalInvitation knock = calls.CreateLocalCallInvitation("ann");
                    knock.SetContent("bob,Bob,bob-guid,0,");
                    calls.SendLocalInvitation(knock);

                    ViewerRequestToJoinMenuController menu = null;
                    Assert.True(UnityHost.RunUntil(() => (menu = Object.FindObjectOfType<ViewerRequestToJoinMenuController>()) != null, 300), "no request menu");
                    Assert.Equal("RequestToJoinMenuRoot", menu.transform.parent.name);
                    Assert.Contains(menu.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text == "Bob");
                    menu.transform.Find(accept ? "UIRoot/acceptButton" : "UIRoot/denyButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    Assert.True(UnityHost.RunUntil(() => accepted == accept, 300), "knock not answered");
                }
                finally
                {
                    bob.Dispose();
                }
            }
            finally
            {
                SocialManager.instance.AccountSignOut();
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 1: Ann in the viewer knocks on Cy's office from the 2D office page (owner online): Cy gets her
        /// knock; with Cy offline the page's request is refused and its back button returns to the lobby.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ViewerKnocksOnAnOfficeFromTheOfficePage(bool ownerOnline)
        {
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            using (var cy = new RtmClient("local-rtm-app-id", new RtmClientEventHandler()))
            try
            {
                app.SettleInSignIn();
                EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.SelectVRNonVRModeState));
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 2000), "mode stuck in " + app.State);
                VRMeetingDataManager.instance.UsersData.AddUser("ann-1", "Ann", UserStatus.Available, UserRelationship.Myself);
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = "ann-1";
                SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
                SocialManager.instance.SigninByMailAsync("ann@example.com", "secret1", r => { });
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { roomId = "office-cy", token = "office-cy-token", creator = "cy-3", ownerName = "Cy", isPersonalOffice = true, maxNumberCanJoin = 4 });
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("office-cy", "guest-code", MultiplayerServer.OfficialServer);
                bool? knocked = null;
                cy.Login("rtm-token-cy", "cy-3");
                cy.GetRtmCallManager(new RtmCallEventHandler { OnRemoteInvitationReceived = i => knocked = true, OnRemoteInvitationCanceled = i => knocked = false });
                long requestId = 0;
                cy.AddOrUpdateChannelAttributes("office-cy", new[]
                {
                    new RtmChannelAttribute().SetKey("Owner").SetValue("cy-3"),
                    new RtmChannelAttribute().SetKey("OwnerStatus").SetValue(((int)(ownerOnline ? VRMeeting.UserRole.OwnerStatus.Online : VRMeeting.UserRole.OwnerStatus.Offline)).ToString()),
                    new RtmChannelAttribute().SetKey("MaxUsers").SetValue("4"),
                    new RtmChannelAttribute().SetKey("CurUsers").SetValue("1"),
                }, true, ref requestId);
                if (!ownerOnline)
                {
                    cy.Logout();
                }

                // As the lobby landing state does on Start meeting for an office.
                app.GoTo(VRMeetingStateEnum.RtmPersonOfficeState, VRMeetingStateEnum.RtmPersonOfficeState);
                RTMPersonalOfficeStateCanvasController page = null;
                string status = ownerOnline ? "Available" : "Offline";
                Assert.True(UnityHost.RunUntil(() => (page = Object.FindObjectOfType<RTMPersonalOfficeStateCanvasController>()) != null
                    && page.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Any(t => t.text == status), 1800), "no office page showing " + status);
                UnityEngine.UI.Button request = page.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == "requestButton");
                Assert.Equal(ownerOnline, request.interactable);
                request.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.Equal(ownerOnline, UnityHost.RunUntil(() => knocked == true, 300));
                if (!ownerOnline)
                {
                    page.transform.Find("UIRoot/backButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    Assert.True(UnityHost.RunUntil(() => app.StateChanges.Contains("RtmPersonOfficeState -> NewLobbyLandingState"), 100), "not back in the lobby");
                }
                else
                {
                    // The Stop of the wait dialog the viewer shows withdraws the knock, and the dialog goes.
                    CommonMessageDlgCanvasController wait = Object.FindObjectOfType<CommonMessageDlgCanvasController>();
                    wait.confirmBtn.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    Assert.True(UnityHost.RunUntil(() => knocked == false && !wait.IsDialogDisplaying, 300), "knock not withdrawn");
                }
            }
            finally
            {
                SocialManager.instance.AccountSignOut();
            }
        }
    }
}
#endif
