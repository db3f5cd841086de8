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
    }
}
