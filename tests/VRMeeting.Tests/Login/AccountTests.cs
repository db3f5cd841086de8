/*
 * Tests the account selection step of the login flow. The constructor registers a signed-in
 * platform user with a fresh unique id, adds a separate email account, starts a LoginWorld and
 * waits until the select-account menu appears. Each test then takes one of the menu's two ways on.
 * Dispose undoes the setup in reverse, clearing signed-in users and signing out before the world
 * goes.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>A Viveport account is signed in on this machine (the Viveport desktop client): the app offers it or another account.</summary>
    public class AccountTests : IDisposable
    {
        private readonly LoginWorld world;
        private SelectAccountMenuController menu;
        // An account of her own each time: the process's web service keeps her saved data (she agreed to the legal terms).
        private readonly string cat = "cat-" + Guid.NewGuid().ToString("N");

        public AccountTests()
        {
            ViveMagnetHelper.AddSignedInUser(new AccountProfile { Mail = cat + "@example.com", PublicName = "Cat", PublicId = cat });
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            world = new LoginWorld();
            // The menu found by polling is kept in the field for the tests' presses, and the flow
            // must be in the select-account state at that point.
            Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<SelectAccountMenuController>()) != null, 2000));
            Assert.Equal(VRMeetingStateEnum.SelectAccountState, world.App.State);
        }

        public void Dispose()
        {
            ViveMagnetHelper.ClearSignedInUsers();
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        [Fact]
        public void ChoosingTheViveportAccountSignsItInAndLoadsThePersonalResources()
        {
            // The menu names the account it offers.
            Assert.Equal("Cat", menu.transform.Find("userNameText").GetComponent<TMPro.TextMeshProUGUI>().text);
            SignInTests.Press(menu, "viveportLoginButton");

            // Waiting for the state to leave select-account and then asserting the exact next
            // state catches a jump to any other state.
            Assert.True(UnityHost.RunUntil(() => world.App.State != VRMeetingStateEnum.SelectAccountState, 1800));
            Assert.Equal(VRMeetingStateEnum.LoadPersonalResourceState, world.App.State);
            // The profile's id and the social manager's signed-in account must both be the offered
            // account's unique id.
            Assert.Equal(cat, VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);
            Assert.True(SocialManager.instance.IsSignInAccount(cat));

            // Her personal resources: paid type, device, saved data (she is new), then the legal terms; she agrees and it goes on
            // through the sign-in check to the calibration data check.
            ThirdPartyLegalConfirmMenuController legal = null;
            Assert.True(UnityHost.RunUntil(() => (legal = UnityEngine.Object.FindObjectOfType<ThirdPartyLegalConfirmMenuController>()) != null, 1800));
            SignInTests.Press(legal, "agreeButton");
            Assert.True(UnityHost.RunUntil(() => !legal.gameObject.activeSelf, 100));
            // The failure message names the state the flow stopped in.
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800), "stuck in " + world.App.State);
            // StateChanges holds transitions as from -> to strings, so these two check the route
            // taken, not only the end state.
            Assert.Contains("LoadPersonalResourceState -> CheckEmailLoginState", world.App.StateChanges);
            Assert.Contains("CheckEmailLoginState -> CheckCalibrationDataState", world.App.StateChanges);
            Assert.True(VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation);
            Assert.True(VRMeetingDataManager.instance.PersonalSavedData.TotalData.HasLoginedAccount);
            // She has no avatar on the avatar service yet: the default one (the first preset) is hers.
            Assert.Equal(0, VRMeetingAvatarCreatorManager.instance.CurrentAvatarData?.ModelData.AvatarIndex);
        }

        [Fact]
        public void AnotherAccountOpensTheSignInMenuForIt()
        {
            SignInTests.Press(menu, "anotherAccountButton");
            // The another-account button sets the offered account aside and must bring up the
            // sign-in menu with the app in the check-and-wait state.
            ViveportUserLoginMenuController login = SignInTests.WaitForLoginMenu();
            Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, world.App.State);

            SignInTests.SignIn(login, "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            Assert.Equal("ann-1", VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);
        }
    }
}
