using System;
using CommonComponent;
using VRMeeting.NewLobby.Events.UI;
using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>The lobby landing's settings and recalibrate buttons, Ann signed in.</summary>
    public class LobbyLandingTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        [Fact]
        public void SettingsButtonOpensTheSettingsMenuAndRecalibrateGoesToTheCalibration()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);

            EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.SettingBtn));
            Assert.True(UnityHost.RunUntil(() => PDSSettingsMenuHelper.IsSettingsMenuExist(), 100));

            EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.RecalibrateBtn));
            Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.NewLobbyCalibrationState, 600), "stuck in " + world.App.State);
        }

        [Fact]
        public void EditHeightButtonAsksTheHeightSavesItAndGoesToTheCalibration()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);

            EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.EditHeightBtn));
            HeightInformationMenuController height = null;
            Assert.True(UnityHost.RunUntil(() => (height = UnityEngine.Object.FindObjectOfType<HeightInformationMenuController>()) != null, 100));
            Assert.Equal(VRMeetingStateEnum.EditHeightState, world.App.State);
            height.OnHeightEntered(180f);
            height.OnConfirmBtnClick();
            Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.NewLobbyCalibrationState, 600), "stuck in " + world.App.State);
            Assert.Equal(1.8f, VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight, 3);
        }
    }
}
