/*
 * Drives the viewer-mode start through its select-account canvas, with an account registered by a
 * test helper as signed in on the machine. One test checks that the canvas shows the account's
 * public name and that the other-account button moves the state machine on to waiting for another
 * sign-in. The other test signs the account in, agrees to the legal terms, picks low visual
 * quality and keeps an avatar preset, then starts the app again and checks that all three come
 * back. Both tests clear the registered accounts in finally, so later tests start with none.
 */
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class SelectAccountTests
    {
        /// <summary>
        /// Waits up to 2000 frames for the canvas and then runs two more, so that its start-up has
        /// settled before callers read its text or press its buttons; the failure message names the
        /// state the app got stuck in.
        /// </summary>
        internal static SelectAccountStateController TheCanvas(AppRun app)
        {
            SelectAccountStateController canvas = null;
            // The assignment inside the lambda keeps the found instance, so it can be returned
            // without a second search.
            Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<SelectAccountStateController>()) != null, 2000), "no select-account canvas in " + app.State);
            UnityHost.Run(2);
            return canvas;
        }

        /// <summary>Job 1: in the viewer with a Viveport account signed in on the machine, the 2D menu's select-account
        /// canvas offers it by name; "another account" goes to the sign-in of another account.</summary>
        [Fact]
        public void ViewerOffersTheSignedInAccountAndAnotherAccountGoesToTheSignIn()
        {
            // Registered before the app starts, because the canvas reads the machine's accounts as
            // it opens.
            ViveMagnetHelper.AddSignedInUser(new AccountProfile { Mail = "cat@example.com", PublicName = "Cat", PublicId = "cat-3" });
            try
            {
                using (var app = new AppRun(new[] { "--ViewerMode" }))
                {
                    SelectAccountStateController canvas = TheCanvas(app);
                    // Passing true to GetComponentInChildren also finds text on inactive children;
                    // the first Text under the canvas is expected to be the name label.
                    Assert.Equal("Cat", canvas.GetComponentInChildren<UnityEngine.UI.Text>(true).text);
                    Assert.True(canvas.transform.Find("UIRoot/AccountRoot").gameObject.activeSelf);

                    // OnPointerClick with an empty PointerEventData fires the button's onClick as
                    // a user's click would, without an event system.
                    canvas.transform.Find("UIRoot/AccountRoot/anotherAccountButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    // StateChanges records each transition as a "From -> To" string.
                    Assert.True(UnityHost.RunUntil(() => app.StateChanges.Contains("SelectAccountState -> CheckAndWaitViveportState"), 100));
                }
            }
            finally
            {
                ViveMagnetHelper.ClearSignedInUsers();
            }
        }

        /// <summary>Start again: the viewer started again with the account signed in on the machine loads what the user
        /// chose last time from the server: the legal terms agreed to are not asked again, the visual quality is the one chosen,
        /// the avatar is the one kept.</summary>
        [Fact]
        public void StartedAgainTheViewerKeepsTheAgreedLegalTermsAndTheChosenVisualQuality()
        {
            // An account of his own each time: the process's web service keeps his saved data (the legal terms agreed to).
            string dan = "dan-" + System.Guid.NewGuid().ToString("N");
            ViveMagnetHelper.AddSignedInUser(new AccountProfile { Mail = dan + "@example.com", PublicName = "Dan", PublicId = dan });
            // Not in a using block, because StartAgain later replaces app; the finally disposes
            // whichever run is current.
            AppRun app = new AppRun(new[] { "--ViewerMode" });
            // The account's requests answer in wall-clock time.
            UnityHost.RealTime = true;
            try
            {
                TheCanvas(app).transform.Find("UIRoot/AccountRoot/viveportAccountButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                LoadPersonalResourceStateCanvasController legal = null;
                Assert.True(UnityHost.RunUntil(() => (legal = Object.FindObjectOfType<LoadPersonalResourceStateCanvasController>()) != null
                    && legal.transform.Find("UIRoot").gameObject.activeSelf, 1200), "no legal terms in " + app.State);
                // The canvas's Viveport account button signed in the machine's account.
                Assert.Equal("Dan", VRMeetingDataManager.instance.UsersData.Me.Profile.Name);
                // Its privacy policy, service agreement and HTC privacy policy texts open those pages.
                foreach (string link in new[] { "privacyPolicyText", "serviceAgreementText", "htcPrivacyPolicyText" })
                {
                    legal.transform.Find("UIRoot/" + link).GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                }
                // TakeLast(3) takes the three pages the loop opened, in order; the first and third
                // links are both expected to open the same privacy page.
                Assert.Equal(new[] { UrlUtils.PrivacyEN, UrlUtils.ViewerTermsOfUseEN, UrlUtils.PrivacyEN }, Application.OpenedURLs.TakeLast(3));
                legal.transform.Find("UIRoot/agreeButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1200), "stuck in " + app.State);
                app.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);
                Login.SignInTests.Press(Object.FindObjectOfType<NewLobby.NewLobbyLandingController>(), "SettingBtn");
                Menu.PDSGlobalSettingsMenuController settings = null;
                Assert.True(UnityHost.RunUntil(() => (settings = Object.FindObjectOfType<Menu.PDSGlobalSettingsMenuController>()) != null, 100));
                Login.SignInTests.Press(settings, "generalSettingsButton");
                // Setting the dropdown's value raises its change handler, which stores the choice;
                // the 60 frames give the change time to be applied and saved.
                Object.FindObjectOfType<Menu.PDSGeneralSettingsMenuController>().visualQualityDropDown.dropDown.value = (int)VisualQuality.Low;
                UnityHost.Run(60);
                // He keeps the second preset as his active avatar on the avatar service.
                VRMeetingAvatarCreatorManager creator = VRMeetingAvatarCreatorManager.instance;
                // Index 1 is the second preset.
                creator.UpdateCurrentAvatarDataByAvatarIndex(1);
                bool kept = false;
                // The active-avatar upload starts only inside the data upload's success callback,
                // so kept turns true only after both succeed; with null failure callbacks, a
                // failed upload just leaves kept false until the 600-frame wait fails.
                creator.UploadCurrentAvatarData(d => creator.UploadCurrentAvatarAsActivated(() => kept = true, null), null);
                Assert.True(UnityHost.RunUntil(() => kept, 600));

                // By the next start the sign-in has run out: the machine's account is offered again.
                SocialManager.instance.AccountSignOut();
                app = app.StartAgain(new[] { "--ViewerMode" });
                // Set again for the new run, whose requests also answer in wall-clock time.
                UnityHost.RealTime = true;
                TheCanvas(app).transform.Find("UIRoot/AccountRoot/viveportAccountButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1200), "stuck in " + app.State);
                // No legal-terms canvas shows, because the agreement came back with the account's
                // saved data.
                Assert.Null(Object.FindObjectOfType<LoadPersonalResourceStateCanvasController>());
                // Checks both the stored setting and the quality level actually applied.
                Assert.Equal(VisualQuality.Low, PDSSettingsUtils.GetVisualQuality());
                Assert.Equal(VisualQuality.Low, QualityUtils.GetCurrentVisualQuality());
                // Signed in again with a new token, his avatar comes back.
                Assert.Equal(1, VRMeetingAvatarCreatorManager.instance.CurrentAvatarData.ModelData.AvatarIndex);
            }
            finally
            {
                // Frame-stepped time is restored and the account signed out, so the next test
                // neither runs in wall-clock time nor starts signed in.
                UnityHost.RealTime = false;
                SocialManager.instance.AccountSignOut();
                ViveMagnetHelper.ClearSignedInUsers();
                // Disposes the second run if StartAgain got that far, otherwise the first.
                app.Dispose();
            }
        }
    }
}
