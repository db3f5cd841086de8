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
            Assert.True(UnityHost.RunUntil(() => (office = UnityEngine.Object.FindObjectOfType<NewLobbyPersonalOfficeController>()) != null, 600));

            // Her office (the service makes it the first time it is asked for) is joined by its token; as its owner
            // she goes on into it.
            office.OnJoinPersonalOfficeBtnClicked();
            Assert.True(UnityHost.RunUntil(() => world.App.StateChanges.Contains("RtmPersonOfficeState -> WaitState"), 1800), "stuck in " + world.App.State);
            Assert.Contains("NewLobbyLandingState -> RtmPersonOfficeState", world.App.StateChanges);
            FileRoomData room = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData;
            Assert.True(room.isPersonalOffice && room.creator == "ann-1");
            Assert.Equal(VRMeeting.Multiplayer.RoomUserRole.Owner, VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.CurrentRoomUserRole);
        }

        [Fact]
        public void KnockingOnAnOfficeWhoseOwnerIsOfflineIsRefusedAndCancelGoesBackToTheLobby()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            // The office picked in the lobby's list: Bob's, with Bob not in it.
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData
            {
                roomId = "office-bob", token = "office-bob-token", creator = "bob-2", ownerName = "Bob", isPersonalOffice = true, maxNumberCanJoin = 4,
            });
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("office-bob", "guest-code", VRMeeting.Multiplayer.MultiplayerServer.OfficialServer);

            // As the lobby landing state does on Start meeting for an office.
            world.App.GoTo(VRMeetingStateEnum.RtmPersonOfficeState, VRMeetingStateEnum.RtmPersonOfficeState);
            OfficePrepareMenuController menu = null;
            Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<OfficePrepareMenuController>()) != null
                && menu.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == "Offline"), 1800));

            menu.OnRequestButtonClicked();
            UnityHost.Run(30);
            Assert.Equal(VRMeetingStateEnum.RtmPersonOfficeState, world.App.State);
            Assert.Equal("office-bob", AppFlowUtils.LastOfficeId);

            menu.OnCancelButtonClicked();
            // Back to the lobby's landing (which checks the avatar of a user who has none yet).
            Assert.True(UnityHost.RunUntil(() => world.App.StateChanges.Contains("RtmPersonOfficeState -> NewLobbyLandingState"), 100));
        }

        [Fact]
        public void AKnockTheOnlineOwnerLeavesUnansweredTimesOutAndIsCancelled()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData
            {
                roomId = "office-cy", token = "office-cy-token", creator = "cy-3", ownerName = "Cy", isPersonalOffice = true, maxNumberCanJoin = 4,
            });
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("office-cy", "guest-code", VRMeeting.Multiplayer.MultiplayerServer.OfficialServer);
            // Cy is in his office (his owner handler published its attributes) and does not answer.
            bool? cancelled = null;
            var cy = new agora_rtm.RtmClient("local-rtm-app-id", new agora_rtm.RtmClientEventHandler());
            try
            {
                cy.Login("rtm-token-cy", "cy-3");
                cy.GetRtmCallManager(new agora_rtm.RtmCallEventHandler { OnRemoteInvitationReceived = i => cancelled = false, OnRemoteInvitationCanceled = i => cancelled = true });
                long requestId = 0;
                cy.AddOrUpdateChannelAttributes("office-cy", new[]
                {
                    new agora_rtm.RtmChannelAttribute().SetKey("Owner").SetValue("cy-3"),
                    new agora_rtm.RtmChannelAttribute().SetKey("OwnerStatus").SetValue(((int)VRMeeting.UserRole.OwnerStatus.Online).ToString()),
                    new agora_rtm.RtmChannelAttribute().SetKey("MaxUsers").SetValue("4"),
                    new agora_rtm.RtmChannelAttribute().SetKey("CurUsers").SetValue("1"),
                }, true, ref requestId);

                world.App.GoTo(VRMeetingStateEnum.RtmPersonOfficeState, VRMeetingStateEnum.RtmPersonOfficeState);
                OfficePrepareMenuController menu = null;
                Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<OfficePrepareMenuController>()) != null
                    && menu.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == "Online"), 1800));
                menu.OnRequestButtonClicked();
                Assert.True(UnityHost.RunUntil(() => cancelled == false, 300), "knock not received");

                // The 30 s wait for the owner's answer passes.
                UnityHost.RealTime = false;
                UnityHost.FrameTime = 1f;
                Assert.True(UnityHost.RunUntil(() => cancelled == true, 60), "knock not cancelled");
                string noResponse = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Title_PersonalOffice_NoResponse");
                Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<NewLobbyCommonDailogController>()
                    .Any(d => d.gameObject.activeInHierarchy && d.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == noResponse)), 10), "no timeout dialog");
            }
            finally
            {
                UnityHost.FrameTime = 1f / 60f;
                cy.Dispose();
            }
        }
    }
}
