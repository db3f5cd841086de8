/*
 * Tests the personal office flow from the lobby: joining one's own office, and knocking on another
 * user's office with the owner offline, silent, refusing, accepting, or leaving the office's
 * channel. Each knock test first signs in and stores the office as the current file room and
 * meeting room (SignInAndPickOffice). It may then log a second RTM client in as the owner and
 * publish the office's channel attributes (OwnerInOffice). Last, it forces RtmPersonOfficeState
 * and waits for the prepare menu to show the owner's status (OpenOfficeMenu). The nested class
 * runs in a headset world on the owner's side, where knocks from another RTM client reach a
 * request-to-join menu.
 */
using System;
using System.Linq;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.NewLobby;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class PersonalOfficeTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        [Fact]
        public void TheLandingsOfficeButtonJoinsTheUsersOwnOffice()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);
            NewLobbyPersonalOfficeController office = null;
            // The landing's office control appears only after the forced state change, so it is
            // waited for.
            Assert.True(UnityHost.RunUntil(() => (office = UnityEngine.Object.FindObjectOfType<NewLobbyPersonalOfficeController>()) != null, 600));

            // Her office (the service makes it the first time it is asked for) is joined by its token; as its owner
            // she goes on into it.
            office.transform.Find("PersonalOfficeRoot/PersonalOfficeBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // Leaving the office state for WaitState shows that the join went on toward the room.
            Assert.True(UnityHost.RunUntil(() => world.App.StateChanges.Contains("RtmPersonOfficeState -> WaitState"), 1800), "stuck in " + world.App.State);
            Assert.Contains("NewLobbyLandingState -> RtmPersonOfficeState", world.App.StateChanges);
            FileRoomData room = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData;
            // The joined office is marked as a personal office, and its creator is the signed-in
            // account's id.
            Assert.True(room.isPersonalOffice && room.creator == "ann-1");
            // An office is not her personal space (isPersonal: the lo-fi room whose windows are never published).
            Assert.False(room.isPersonal);
            // Joining one's own office gives the Owner role in the multiplayer manager.
            Assert.Equal(VRMeeting.Multiplayer.RoomUserRole.Owner, VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.CurrentRoomUserRole);
        }

        [Fact]
        public void KnockingOnAnOfficeWhoseOwnerIsOfflineIsRefusedAndCancelGoesBackToTheLobby()
        {
            // Bob's office as a join would give it (no list holds it), with Bob not in it.
            SignInAndPickOffice(world, "office-bob", "bob-2", "Bob");

            // As the lobby landing state does on Start meeting for an office.
            OfficePrepareMenuController menu = OpenOfficeMenu("Offline");

            SignInTests.Press(menu, "requestButton");
            // Thirty frames give any knock time to go out, yet the state stays in the office
            // state.
            UnityHost.Run(30);
            Assert.Equal(VRMeetingStateEnum.RtmPersonOfficeState, world.App.State);
            // No knock is sent: the menu is not greyed for a wait.
            Assert.Equal(1f, menu.GetComponentInChildren<CanvasGroup>(true).alpha);
            // The office id is kept as the last office asked for.
            Assert.Equal("office-bob", AppFlowUtils.LastOfficeId);

            SignInTests.Press(menu, "cancelButton");
            // Back to the lobby's landing (which checks the avatar of a user who has none yet).
            Assert.True(UnityHost.RunUntil(() => world.App.StateChanges.Contains("RtmPersonOfficeState -> NewLobbyLandingState"), 100));
        }

        [Fact]
        public void AKnockTheOnlineOwnerLeavesUnansweredTimesOutAndIsCancelled()
        {
            SignInAndPickOffice(world, "office-cy", "cy-3", "Cy");
            // Cy is in his office and does not answer.
            bool? cancelled = null;
            // Received sets false and canceled sets true, so null means no knock yet, false a
            // pending knock and true a withdrawn one; the call manager is discarded.
            var cy = OwnerInOffice("office-cy", "cy-3", new agora_rtm.RtmCallEventHandler { OnRemoteInvitationReceived = i => cancelled = false, OnRemoteInvitationCanceled = i => cancelled = true }, out _);
            try
            {
                OfficePrepareMenuController menu = OpenOfficeMenu("Online");
                SignInTests.Press(menu, "requestButton");
                // Real time still applies here, and up to 300 frames are allowed for the knock to
                // reach the owner's client.
                Assert.True(UnityHost.RunUntil(() => cancelled == false, 300), "knock not received");

                // The 30 s wait for the owner's answer passes.
                UnityHost.RealTime = false;
                // With real time off and one second per frame, the 60-frame wait covers the 30 s
                // timeout twice over.
                UnityHost.FrameTime = 1f;
                Assert.True(UnityHost.RunUntil(() => cancelled == true, 60), "knock not cancelled");
                string noResponse = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Title_PersonalOffice_NoResponse");
                NewLobbyCommonDailogController timeout = null;
                // The timeout dialog is picked out among the common dialogs by being active and
                // holding the localized no-response title.
                Assert.True(UnityHost.RunUntil(() => (timeout = UnityEngine.Object.FindObjectsOfType<NewLobbyCommonDailogController>()
                    .FirstOrDefault(d => d.gameObject.activeInHierarchy && d.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == noResponse))) != null, 10), "no timeout dialog");
                // Its send again button knocks on his door again.
                cancelled = null;
                // Because cancelled was reset to null, only a new knock can set it to false again.
                SignInTests.Press(timeout, "confirmButton");
                Assert.True(UnityHost.RunUntil(() => cancelled == false, 300), "knock not sent again");
            }
            finally
            {
                // Runs even when an assertion fails: the frame time goes back to 60 frames a
                // second and the owner client is disposed; RealTime is left for the world's
                // Dispose.
                UnityHost.FrameTime = 1f / 60f;
                cy.Dispose();
            }
        }

        [Fact]
        public void AKnockTheOwnerDeniesIsToldAndOkLetsTheUserKnockAgainAndAnAcceptedKnockGoesIn()
        {
            SignInAndPickOffice(world, "office-di", "di-4", "Di");
            // Every knock the owner receives is stored, so the count tells how many requests were
            // sent.
            var knocks = new System.Collections.Generic.List<agora_rtm.RemoteInvitation>();
            agora_rtm.RtmCallManager diCalls;
            // The owner's call manager is kept for answering the knocks, and the client is
            // disposed when the using block ends.
            using (OwnerInOffice("office-di", "di-4", new agora_rtm.RtmCallEventHandler { OnRemoteInvitationReceived = knocks.Add }, out diCalls))
            {
                OfficePrepareMenuController menu = OpenOfficeMenu("Online");
                SignInTests.Press(menu, "requestButton");
                Assert.True(UnityHost.RunUntil(() => knocks.Count == 1, 300), "knock not received");

                // Di denies it, as her user role device answers from the request-to-join menu's deny button.
                knocks[0].SetResponse(VRMeeting.UserRole.OwnerResponse.UserRefused.ToString());
                diCalls.RefuseRemoteInvitation(knocks[0]);
                string rejected = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Title_PersonalOffice_RejectRequest");
                NewLobbyCommonDailogController dialog = null;
                Assert.True(UnityHost.RunUntil(() => (dialog = UnityEngine.Object.FindObjectsOfType<NewLobbyCommonDailogController>()
                    .FirstOrDefault(d => d.gameObject.activeInHierarchy && d.transform.Find("title/titleText").GetComponent<TextMeshProUGUI>().text == rejected)) != null, 60), "no rejection dialog");
                // While the rejection dialog is open, a second request sends nothing: after ten
                // frames the owner still has one knock.
                SignInTests.Press(menu, "requestButton");
                UnityHost.Run(10);
                Assert.Single(knocks);

                // A request knocks again only after OK is pressed on the dialog.
                SignInTests.Press(dialog, "confirmButton");
                SignInTests.Press(menu, "requestButton");
                Assert.True(UnityHost.RunUntil(() => knocks.Count == 2, 300), "no second knock");

                // Di accepts this one: the user goes on into her office.
                diCalls.AcceptRemoteInvitation(knocks[1]);
                Assert.True(UnityHost.RunUntil(() => world.App.StateChanges.Contains("RtmPersonOfficeState -> WaitState"), 300), "stuck in " + world.App.State);
            }
        }

        [Fact]
        public void AKnockWhoseOwnerLeavesTheOfficesChannelIsWithdrawnAndTheMenuGreyed()
        {
            SignInAndPickOffice(world, "office-ed", "ed-5", "Ed");
            bool? cancelled = null;
            using (var ed = OwnerInOffice("office-ed", "ed-5", new agora_rtm.RtmCallEventHandler { OnRemoteInvitationReceived = i => cancelled = false, OnRemoteInvitationCanceled = i => cancelled = true }, out _))
            {
                // The owner joins the channel named by the office id, so his leaving can be seen
                // from the knocking side.
                agora_rtm.RtmChannel channel = ed.CreateChannel("office-ed", new agora_rtm.RtmChannelEventHandler());
                channel.Join();
                OfficePrepareMenuController menu = OpenOfficeMenu("Online");
                SignInTests.Press(menu, "requestButton");
                Assert.True(UnityHost.RunUntil(() => cancelled == false, 300), "knock not received");

                // Ed leaves his office's channel before answering.
                channel.Leave();
                Assert.True(UnityHost.RunUntil(() => cancelled == true, 60), "knock not withdrawn");
                // The log line gives the owner leaving as the reason for the withdrawal.
                Assert.Contains("VRMeetingRTMPersonalOfficeState::OnOwnerCanceled OwnerIsLeft", world.App.Log);
                // After the withdrawal the menu is greyed to half opacity.
                Assert.Equal(0.5f, menu.GetComponentInChildren<CanvasGroup>(true).alpha);
            }
        }

        // Ann signed in, with someone's office as a join would give it (as the landing keeps it for Start meeting; no list holds it).
        private static void SignInAndPickOffice(LoginWorld world, string officeId, string ownerId, string ownerName)
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            // The office becomes the current file room, owned by the given id, with a token built
            // from the office id and room for four users.
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData
            {
                roomId = officeId, token = officeId + "-token", creator = ownerId, ownerName = ownerName, isPersonalOffice = true, maxNumberCanJoin = 4,
            });
            // A meeting room entry with the same id and a guest code on the official server goes
            // with it.
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData(officeId, "guest-code", VRMeeting.Multiplayer.MultiplayerServer.OfficialServer);
        }

        // The owner's client in his office: its owner handler published the office's attributes; calls reach calls.
        private static agora_rtm.RtmClient OwnerInOffice(string officeId, string ownerId, agora_rtm.RtmCallEventHandler calls, out agora_rtm.RtmCallManager callManager)
        {
            // A second RTM client in the test process logs in as the owner, with a token built
            // from the owner id.
            var owner = new agora_rtm.RtmClient("local-rtm-app-id", new agora_rtm.RtmClientEventHandler());
            owner.Login("rtm-token-" + ownerId, ownerId);
            // Calls to the owner reach the given handler, and the owner's call manager is handed
            // back through callManager.
            callManager = owner.GetRtmCallManager(calls);
            // The call fills requestId through ref; the value is never read.
            long requestId = 0;
            owner.AddOrUpdateChannelAttributes(officeId, new[]
            {
                new agora_rtm.RtmChannelAttribute().SetKey("Owner").SetValue(ownerId),
                new agora_rtm.RtmChannelAttribute().SetKey("OwnerStatus").SetValue(((int)VRMeeting.UserRole.OwnerStatus.Online).ToString()),
                new agora_rtm.RtmChannelAttribute().SetKey("MaxUsers").SetValue("4"),
                new agora_rtm.RtmChannelAttribute().SetKey("CurUsers").SetValue("1"),
            }, true, ref requestId);
            // The client is returned still logged in, and callers dispose it.
            return owner;
        }

        // As the lobby landing state does on Start meeting for an office: the office's prepare menu, showing the owner's status.
        private OfficePrepareMenuController OpenOfficeMenu(string ownerStatus)
        {
            // The office state is forced directly, without a landing press.
            world.App.GoTo(VRMeetingStateEnum.RtmPersonOfficeState, VRMeetingStateEnum.RtmPersonOfficeState);
            OfficePrepareMenuController menu = null;
            // The wait ends when the menu exists and one of its texts, inactive ones included,
            // equals the expected owner status.
            Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<OfficePrepareMenuController>()) != null
                && menu.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == ownerStatus), 1800));
            return menu;
        }

        /// <summary>Ann in a headset (the desktop viewer has its own request menu, see the viewer's tests).</summary>
        public class InAHeadset : IDisposable
        {
            /// <summary>
            /// A headset world, where the owner's request-to-join menu appears in front of her.
            /// </summary>
            private readonly LoginWorld world = new LoginWorld("Focus");

            public void Dispose()
            {
                SocialManager.instance.AccountSignOut();
                world.Dispose();
            }

            [Fact]
            public void TheOwnerInHerOfficeSeesAKnockInFrontOfHerDeniesItAWithdrawnKnockGoesAndSheLetsTheNextIn()
            {
                // The office is the signed-in user's own, since the owner id is the account's id.
                SignInAndPickOffice(world, "office-ann", "ann-1", "Ann");
                // The lobby landing (her avatar was loaded with her personal resources).
                world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);
                // Start meeting with her office picked: she is its owner, into the office.
                EventBus.TriggerEvent(new VRMeeting.NewLobby.Events.UI.NewLobbyBtnClickedEvent(VRMeeting.NewLobby.Events.UI.NewLobbyLandingBtnType.StartMeetingBtn));
                // The log shows her join of the office's channel before any knock is sent.
                Assert.True(UnityHost.RunUntil(() => world.App.Log.Exists(l => l.Contains("channel:office-ann OnJoinSuccess")), 1800), "stuck in " + world.App.State);

                bool? accepted = null;
                using (var bob = new agora_rtm.RtmClient("local-rtm-app-id", new agora_rtm.RtmClientEventHandler()))
                {
                    bob.Login("rtm-token-bob", "bob-2");
                    // accepted stays null until the knock is answered: true when accepted, false
                    // when refused.
                    agora_rtm.RtmCallManager calls = bob.GetRtmCallManager(new agora_rtm.RtmCallEventHandler { OnLocalInvitationAccepted = (i, r) => accepted = true, OnLocalInvitationRefused = (i, r) => accepted = false });
                    agora_rtm.LocalInvitation knock = calls.CreateLocalCallInvitation("ann-1");
                    // His name holds a comma, as the knock's fields do (UserRoleRtmGhostHandler.InvitePeer).
                    knock.SetContent("bob-2,Lee, Bob,bob-guid,0,");
                    calls.SendLocalInvitation(knock);

                    VRMeeting.Menu.UserRole.RequestToJoinMenuController menu = null;
                    Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<VRMeeting.Menu.UserRole.RequestToJoinMenuController>()) != null, 300), "no request menu");
                    // The request menu shows its texts with world-space TextMeshPro, not the UI
                    // kind.
                    Assert.Contains(menu.GetComponentsInChildren<TextMeshPro>(true), t => t.text == "Lee, Bob");
                    SignInTests.Press(menu, "denyButton");
                    Assert.True(UnityHost.RunUntil(() => accepted == false, 300), "knock not refused");
                    // Denying the knock hides the menu.
                    Assert.False(menu.gameObject.activeSelf);

                    // Bob knocks again and gives up before she answers (his wait ran out): the menu goes.
                    knock = calls.CreateLocalCallInvitation("ann-1");
                    knock.SetContent("bob-2,Bob,bob-guid,0,");
                    calls.SendLocalInvitation(knock);
                    // The same menu object is reused and becomes active again for the next knock.
                    Assert.True(UnityHost.RunUntil(() => menu.gameObject.activeSelf, 300), "second knock not shown");
                    // Withdrawing from the knocking side must hide the menu without any answer
                    // from the owner.
                    calls.CancelLocalInvitation(knock);
                    Assert.True(UnityHost.RunUntil(() => !menu.gameObject.activeSelf, 300), "menu stays after the knock is withdrawn");

                    // He knocks once more and she lets him in.
                    accepted = null;
                    knock = calls.CreateLocalCallInvitation("ann-1");
                    knock.SetContent("bob-2,Bob,bob-guid,0,");
                    calls.SendLocalInvitation(knock);
                    Assert.True(UnityHost.RunUntil(() => menu.gameObject.activeSelf, 300), "third knock not shown");
                    SignInTests.Press(menu, "acceptButton");
                    Assert.True(UnityHost.RunUntil(() => accepted == true, 300), "knock not accepted");
                    Assert.False(menu.gameObject.activeSelf);
                }
            }
        }
    }
}
