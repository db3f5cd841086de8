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
        private static SelectAccountStateController TheCanvas(AppRun app)
        {
            SelectAccountStateController canvas = null;
            Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<SelectAccountStateController>()) != null, 2000), "no select-account canvas in " + app.State);
            UnityHost.Run(2);
            return canvas;
        }

        /// <summary>Job 1: in the viewer with a Viveport account signed in on the machine, the 2D menu's select-account
        /// canvas offers it by name; "another account" goes to the sign-in of another account.</summary>
        [Fact]
        public void ViewerOffersTheSignedInAccountAndAnotherAccountGoesToTheSignIn()
        {
            ViveMagnetHelper.AddSignedInUser(new AccountProfile { Mail = "cat@example.com", PublicName = "Cat", PublicId = "cat-3" });
            try
            {
                using (var app = new AppRun(new[] { "--ViewerMode" }))
                {
                    SelectAccountStateController canvas = TheCanvas(app);
                    Assert.Equal("Cat", canvas.GetComponentInChildren<UnityEngine.UI.Text>(true).text);
                    Assert.True(canvas.transform.Find("UIRoot/AccountRoot").gameObject.activeSelf);

                    canvas.OnAnotherAccountClicked();
                    Assert.True(UnityHost.RunUntil(() => app.StateChanges.Contains("SelectAccountState -> CheckAndWaitViveportState"), 100));
                }
            }
            finally
            {
                ViveMagnetHelper.ClearSignedInUsers();
            }
        }

        /// <summary>Job 1: in the viewer the select-account canvas's Viveport account button signs in the account
        /// signed in on the machine and goes on to load the user's resources.</summary>
        [Fact]
        public void ViewersViveportAccountButtonSignsInThatAccount()
        {
            ViveMagnetHelper.AddSignedInUser(new AccountProfile { Mail = "cat@example.com", PublicName = "Cat", PublicId = "cat-3" });
            try
            {
                using (var app = new AppRun(new[] { "--ViewerMode" }))
                {
                    SelectAccountStateController canvas = TheCanvas(app);
                    canvas.OnViveportAccountClicked();
                    Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.LoadPersonalResourceState), 600), "stuck in " + app.State);
                    Assert.Equal("Cat", VRMeetingDataManager.instance.UsersData.Me.Profile.Name);
                }
            }
            finally
            {
                SocialManager.instance.AccountSignOut();
                ViveMagnetHelper.ClearSignedInUsers();
            }
        }
    }
}
