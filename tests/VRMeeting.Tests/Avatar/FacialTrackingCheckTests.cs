/*
 * Checks the facial tracking check state on a "VivePro" run with no tracker present. Both SRanipal
 * framework statuses are forced to STOP before the app starts. The user confirms the question
 * dialog. The result menu must show the localized failure text for lip tracking, and confirming it
 * must move the state on. The finally block writes fixed values back to the static statuses,
 * because statics outlive the app run and would otherwise carry into other tests.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.NewLobby;
using VRMeeting.Tests.Start;
using ViveSR.anipal.Eye;
using ViveSR.anipal.Lip;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class FacialTrackingCheckTests
    {
        // A Vive Pro user who asked for facial tracking agrees to start it; with no tracker attached the result dialog
        // says it failed, and continuing goes on with the setup.
        [Fact]
        public void WithNoTrackerTheCheckReportsTheFailureAndTheUserGoesOn()
        {
            SRanipal_Eye_Framework.Status = SRanipal_Eye_Framework.FrameworkStatus.STOP;
            SRanipal_Lip_Framework.Status = SRanipal_Lip_Framework.FrameworkStatus.STOP;
            using (var app = new AppRun(new string[0], "VivePro"))
            try
            {
                Assert.True(UnityHost.RunUntil(() => VRMeetingPrefabManager.instance.InitPrefab != null, 100));
                // The boot settles in the sign-in first: its SSO check, answered at a wall-clock time, would take the state out of the check.
                app.SettleInSignIn();
                // Turns on the saved facial tracking setting that the check reads.
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.facialTracking = true;

                app.GoTo(VRMeetingStateEnum.CheckFacialTrackingState, VRMeetingStateEnum.CheckFacialTrackingState);
                NewLobbyCommonDailogController ask = null;
                Assert.True(UnityHost.RunUntil(() => (ask = Object.FindObjectOfType<NewLobbyCommonDailogController>()) != null, 100), "no question");
                VRMeeting.Tests.Login.SignInTests.Press(ask, "confirmButton");

                SRanipalConfirmMessageMenuController result = null;
                Assert.True(UnityHost.RunUntil(() => (result = Object.FindObjectOfType<SRanipalConfirmMessageMenuController>()) != null, 100), "no result");
                // The failed start leaves the lip framework in ERROR, which is what the result
                // menu reports. The eye status is not asserted.
                Assert.Equal(SRanipal_Lip_Framework.FrameworkStatus.ERROR, SRanipal_Lip_Framework.Status);
                // Reads the private lipResultText field by reflection. If that field is renamed,
                // GetField returns null and this line throws.
                var lipResult = (TMPro.TextMeshProUGUI)typeof(SRanipalConfirmMessageMenuController).GetField("lipResultText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(result);
                // Compares against the localized string rather than a literal, so the test holds
                // in whichever language LanguageManager has loaded.
                Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_MessageMenu_SRanipalStatus_Failed"), lipResult.text);
                VRMeeting.Tests.Login.SignInTests.Press(result, "confirmButton");
                // Any state other than the check counts as going on. Which next state is chosen is
                // not asserted.
                Assert.True(UnityHost.RunUntil(() => app.State != VRMeetingStateEnum.CheckFacialTrackingState, 100), "stuck in the check");
            }
            finally
            {
                SRanipal_Eye_Framework.Status = SRanipal_Eye_Framework.FrameworkStatus.NOT_SUPPORT;
                SRanipal_Lip_Framework.Status = SRanipal_Lip_Framework.FrameworkStatus.STOP;
            }
        }
    }
}
