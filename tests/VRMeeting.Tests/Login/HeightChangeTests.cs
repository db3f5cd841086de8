/*
 * Drives the lobby's height-change check through its dialog and through the general setting that
 * mirrors the dialog's checkbox. The test signs a fresh account in, sets calibrated standing and
 * sitting heights, and puts the headset at the rig's floor so neither matches. It then raises the
 * check state again and again, through OpenDialog or GoThrough, to see whether it asks and where
 * it goes.
 */
using System.Linq;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>The lobby's calibration check in a headset whose height is not the one the user calibrated.</summary>
    public class HeightChangeTests
    {
        [Fact]
        public void TheHeightChangeDialogsKeptAnswerGoesOnWithoutAskingAndIsTheGeneralSettingsAlwaysAsk()
        {
            using (var world = new LoginWorld("Sunrise"))
            {
                // The finally signs the account out even when an assert fails, before the using
                // block disposes the world.
                try
                {
                    // Her own account: the answers she keeps stay on the web service for the test process.
                    string ann = "ann-" + System.Guid.NewGuid().ToString("N");
                    SocialManager.instance.AddAccount(ann + "@example.com", "secret1", "Ann", ann);
                    SignInTests.SignIn(SignInTests.WaitForLoginMenu(), ann + "@example.com", "secret1");
                    Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800), "stuck in " + world.App.State);
                    // Ann calibrated before; the headset now is at the rig's floor, a height no one stands or sits at.
                    VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight = 1.7f;
                    VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.sittingHeight = 1.3f;
                    // The head is put at the rig root, a height of 0 above it, against the saved
                    // 1.7 standing and 1.3 sitting.
                    VRSystem.instance.HmdManager.CameraHeadObj.transform.position = VRSystem.instance.CameraRigRoot.transform.position;
                    UnityHost.Run(2);

                    // The height change dialog: she ticks its box and confirms, so it goes to the calibration.
                    CommonConfirmMessageMenuController dialog = OpenDialog(world);
                    // Pressing checkBox ticks the keep-this-answer box; confirm then sends the
                    // flow to the lobby calibration state.
                    SignInTests.Press(dialog, "checkBox");
                    SignInTests.Press(dialog, "confirmButton");
                    Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.NewLobbyCalibrationState, 600), "stuck in " + world.App.State);
                    // The general settings' "always ask when a different height is detected" is that box: now off.
                    Assert.False(PDSSettingsUtils.GetAlwaysAskWhenDetectDifferentHeight());

                    // Checked again, the kept answer goes to the calibration with no dialog.
                    world.App.GoThrough(VRMeetingStateEnum.NewLobbyCheckCalibrationDataState, VRMeetingStateEnum.NewLobbyCalibrationState);
                    // With no asking, no active dialog titled Height change may exist.
                    Assert.DoesNotContain(Object.FindObjectsOfType<CommonConfirmMessageMenuController>(), d => d.gameObject.activeInHierarchy && d.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == "Height change"));

                    // The toggle turned on asks again; the box ticked with cancel keeps that answer: the landing, not asked.
                    PDSSettingsUtils.SaveAlwaysAskWhenDetectDifferentHeight(true, false);
                    dialog = OpenDialog(world);
                    // The box toggles on each press, so it is pressed only when its checked image
                    // is not shown; pressing it regardless could untick it.
                    if (!dialog.transform.Find("checkBoxChecked").gameObject.activeSelf)
                    {
                        SignInTests.Press(dialog, "checkBox");
                    }
                    SignInTests.Press(dialog, "cancelButton");
                    Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.NewLobbyLandingState, 600), "stuck in " + world.App.State);
                    // A further check with the kept cancel answer goes to landing without a
                    // dialog.
                    world.App.GoThrough(VRMeetingStateEnum.NewLobbyCheckCalibrationDataState, VRMeetingStateEnum.NewLobbyLandingState);

                    // Turned off in the general settings (no answer of the dialog's), the check goes on as confirmed.
                    PDSSettingsUtils.SaveAlwaysAskWhenDetectDifferentHeight(false, false);
                    // Turning the setting off by itself, with no answer given in the dialog, makes
                    // the check go to calibration, the confirm route.
                    world.App.GoThrough(VRMeetingStateEnum.NewLobbyCheckCalibrationDataState, VRMeetingStateEnum.NewLobbyCalibrationState);
                }
                finally
                {
                    SocialManager.instance.AccountSignOut();
                }
            }
        }

        // The calibration check, which opens the height change dialog.
        private static CommonConfirmMessageMenuController OpenDialog(LoginWorld world)
        {
            // Raising the state change event reruns the check; the dialog is picked from all
            // confirm menus as the active one with a text reading Height change, searching
            // inactive text children too.
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyCheckCalibrationDataState));
            CommonConfirmMessageMenuController dialog = null;
            Assert.True(UnityHost.RunUntil(() => (dialog = Object.FindObjectsOfType<CommonConfirmMessageMenuController>()
                .FirstOrDefault(d => d.gameObject.activeInHierarchy && d.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == "Height change"))) != null, 600), "stuck in " + world.App.State);
            return dialog;
        }
    }
}
