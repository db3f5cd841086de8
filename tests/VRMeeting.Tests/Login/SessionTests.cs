/*
 * Checks what happens after sign-in: token refresh over simulated time, account suspension, the
 * account's registered devices, its paid type, and sign-out from the lobby landing. The
 * constructor adds the one mail account that every test signs into. Dispose restores the frame
 * time, signs out and adds the account again, because some tests suspend it or change its paid
 * type. Dialogs are found by the text they show and pressed by a child button's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>After signing in: token refresh, the account's devices, its paid type.</summary>
    public class SessionTests : IDisposable
    {
        private const string Mail = "ann@example.com";
        private readonly LoginWorld world = new LoginWorld();

        public SessionTests()
        {
            SocialManager.instance.AddAccount(Mail, "secret1", "Ann", "ann-1");
        }

        public void Dispose()
        {
            // Sets the frame time back to 1/60 s, since the token test sets it to a minute per
            // frame.
            UnityHost.FrameTime = 1f / 60f;
            SocialManager.instance.AccountSignOut();
            SocialManager.instance.AddAccount(Mail, "secret1", "Ann", "ann-1");
            world.Dispose();
        }

        private void SignIn()
        {
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), Mail, "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
        }

        /// <summary>The open confirm dialog showing the message (localized) and nothing else open with it.</summary>
        private static CommonConfirmMessageMenuController WaitForDialog(string message)
        {
            CommonConfirmMessageMenuController dialog = null;
            // Searches every confirm dialog, inactive text children included, for one whose text
            // equals the message, polling up to the limit of 100.
            Assert.True(UnityHost.RunUntil(() => (dialog = UnityEngine.Object.FindObjectsOfType<CommonConfirmMessageMenuController>()
                .FirstOrDefault(d => d.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == message))) != null, 100));
            return dialog;
        }

        private static List<RegisterDeviceData> Devices()
        {
            List<RegisterDeviceData> devices = null;
            // Returns null if the callback has not run by the time the call returns.
            SocialManager.instance.GetRegisterDeviceListAsync(r => devices = r.GetResultObject() as List<RegisterDeviceData>);
            return devices;
        }

        [Fact]
        public void TokenIsRefreshedEveryHalfHourUntilTheAccountIsSuspended()
        {
            SignIn();
            string firstToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            // With real time off and 60 s per frame, the 35 frames below move the clock on by 35
            // minutes, past the half-hour refresh.
            UnityHost.RealTime = false;
            UnityHost.FrameTime = 60f;

            UnityHost.Run(35);
            Assert.NotEqual(firstToken, VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken);
            // The refreshed profile token has to equal the social manager's current access token.
            Assert.Equal(SocialManager.instance.GetAccessToken(), VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken);

            SocialManager.instance.SuspendAccount(Mail);
            // After suspension, the refresh in the next 35 simulated minutes fails and shows a
            // dialog; confirming that dialog requests quit.
            UnityHost.Run(35);
            SignInTests.Press(WaitForDialog("User login refresh token failed"), "confirmButton");
            Assert.True(UnityHost.QuitRequested);
        }

        [Fact]
        public void SuspendedAccountCannotSignInAndIsTold()
        {
            SocialManager.instance.SuspendAccount(Mail);
            ViveportUserLoginMenuController login = SignInTests.WaitForLoginMenu();

            SignInTests.SignIn(login, Mail, "secret1");

            WaitForDialog("User login account suspended");
            // The login menu hides after the suspension notice, and the app stays in its waiting
            // state.
            Assert.True(UnityHost.RunUntil(() => !login.gameObject.activeSelf, 100));
            Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, world.App.State);
        }

        [Fact]
        public void AnotherRegisteredDeviceIsKickedAfterTheNoticeAndThisOneLeavesOnQuit()
        {
            // Ann's other PC signed in before and registered itself.
            SocialManager.instance.SigninByMailAsync(Mail, "secret1", null);
            // Another device is registered under the account, and then the account signs out, so
            // this device's sign-in starts fresh.
            SocialManager.instance.RegisterDeviceAsync(new RegisterDeviceData { SN = "other-pc", Name = "Other PC", Type = BusinessProfileUtils.devType }, null);
            SocialManager.instance.AccountSignOut();

            // Signed in here, her personal resources' device check finds it and tells her it will be signed out.
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), Mail, "secret1");
            // The device check runs while personal resources load, and the kick notice appears
            // there.
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.LoadPersonalResourceState), 1800), "stuck in " + world.App.State);
            SignInTests.Press(WaitForDialog("Kick other device"), "confirmButton");

            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800), "stuck in " + world.App.State);
            // After the confirm, only this device's id is still registered.
            Assert.Equal(new[] { BusinessProfileUtils.devId }, Devices().Select(d => d.SN));
            bool registered = false;
            // A flag set by the callback shows whether registering again finishes without waiting.
            VRMeetingUserLoginManager.instance.RegisterDeviceCallback += () => registered = true;
            // Signed in again with this device still registered (the last session ended without quitting): it goes on.
            VRMeetingUserLoginManager.instance.DoDeviceRegister();
            Assert.True(UnityHost.RunUntil(() => registered, 100), "this device's second sign-in waits");
            // Quitting unregisters this device, which leaves the list empty.
            Application.Quit();
            Assert.Empty(Devices());
        }

        [Fact]
        public void PaidTypeIsUnpaidUntilTheServiceSaysOtherwiseAndUpsellOpensThePricingPage()
        {
            SignIn();
            int answers = 0;
            // Counts the paid-type callbacks; both requests below have to answer.
            VRMeetingUserLoginManager.instance.GetUserPaidTypeCallback += () => answers++;

            VRMeetingUserLoginManager.instance.GerUserPaidType();
            // Until the service sets a paid type, the user's type is Free.
            Assert.Equal(ESyncPaidType.Free, VRMeetingDataManager.instance.UsersData.Me.UserPaidType);
            SocialManager.instance.SetPaidType(Mail, "enterprise");
            VRMeetingUserLoginManager.instance.GerUserPaidType();
            Assert.Equal(ESyncPaidType.Enterprise, VRMeetingDataManager.instance.UsersData.Me.UserPaidType);
            Assert.Equal(2, answers);

            VRMeetingUserLoginManager.instance.OpenUpSellMenu();
            SignInTests.Press(WaitForDialog("Upgrade"), "confirmButton");
            // Confirming the upgrade dialog opens the pricing page URL.
            Assert.Contains(BusinessProfileUtils.PricingPageUrl, Application.OpenedURLs);
        }

        [Fact]
        public void SignOutFromTheLobbyLandingSignsTheAccountOutAndGoesBackToTheSignIn()
        {
            SignIn();
            // Registers this device, so that the unregistering done by sign-out shows as an empty
            // list at the end.
            VRMeetingUserLoginManager.instance.DoDeviceRegister();
            Assert.True(UnityHost.RunUntil(() => Devices().Count == 1, 100));
            world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);
            // The number of state changes so far; only later ones are searched.
            int seen = world.App.StateChanges.Count();

            // The landing's sign-out button, then the sign-out dialog's check box (not ticked until pressed) and confirm.
            SignInTests.Press(UnityEngine.Object.FindObjectOfType<VRMeeting.NewLobby.NewLobbyLandingController>(), "SignOutBtn");
            CommonConfirmMessageMenuController dialog = WaitForDialog("Sign out");
            // The check box starts unticked, and pressing it ticks it.
            Assert.False(dialog.transform.Find("checkBoxChecked").gameObject.activeSelf);
            SignInTests.Press(dialog, "checkBox");
            Assert.True(dialog.transform.Find("checkBoxChecked").gameObject.activeSelf);
            SignInTests.Press(dialog, "confirmButton");
            // The general settings' "always ask when quitting the app" is that dialog's check box: now off.
            Assert.False(PDSSettingsUtils.GetAlwaysAskWhenQuittingApp());

            // Sign-out leads back to the SSO check.
            Assert.True(UnityHost.RunUntil(() => world.App.StateChanges.Skip(seen).Any(c => c.EndsWith("-> CheckSSOState")), 600), "stuck in " + world.App.State);
            Assert.False(SocialManager.instance.IsSignInAccount("ann-1"));
            // Another account signing in next starts from his own data, not Ann's: he is asked the legal terms she agreed to.
            string bob = "bob-" + Guid.NewGuid().ToString("N");
            SocialManager.instance.AddAccount(bob + "@example.com", "secret1", "Bob", bob);
            seen = world.App.StateChanges.Count();
            int logged = world.App.Log.Count;
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), bob + "@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.StateChanges.Skip(seen).Any(c => c.EndsWith("-> CheckCalibrationDataState")), 1800), "stuck in " + world.App.State);
            // The legal menu opens in the log after the new sign-in, which shows that the new
            // account does not start with the earlier account's agreement.
            Assert.Contains("[VRMeetingLegalInfoManager::OpenLegalMenu]", world.App.Log.Skip(logged));
            // The device is unregistered: signed in again, the account lists none.
            SocialManager.instance.SigninByMailAsync(Mail, "secret1", null);
            // Signs back into the first account to read its device list, which the sign-out
            // emptied.
            Assert.Empty(Devices());
        }
    }
}
