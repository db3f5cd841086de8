/*
 * Tests the boot sequence. A plain boot goes through four states in order and stays in the
 * Viveport sign-in, because no state follows it. A client older than the server's latest version
 * opens the version board in the SSO check and the boot goes no further.
 */
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Start;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class BootTests
    {
        [Fact]
        public void Boot_GoesThroughTheBootStatesInOrderAndWaitsWhereTheNextStateIsMissing()
        {
            using (var app = new AppRun(new string[0]))
            {
                app.SettleInSignIn();
                // 320 further frames show that the machine stays where it settled and doesn't move
                // on.
                UnityHost.Run(320);

                // An exact array, so an extra or reordered state change fails the test.
                Assert.Equal(new[] { "(none) -> InitAppState", "InitAppState -> SettingState", "SettingState -> CheckSSOState", "CheckSSOState -> CheckAndWaitViveportState" }, app.StateChanges.ToArray());
                Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, app.State);
                // The boot's requests went to the start's own web service (the built-in localhost:21283 may be another process's).
                Assert.Equal(MeetingServices.Server.BaseUrl, ManagerComponent<WebRequestManager>.Instance.LoginServerUrl);
                // The camera rig is built before the app managers are enabled.
                Assert.True(app.Log.IndexOf("[VRSystem] Camera rig built: [PCCameraRig]") < app.Log.IndexOf("[AppRoot] App managers enabled"));
                Assert.Contains("[BootUpScreenMenuController]: Finished showing splash screen", app.Log);
                // The location allowed before anyone signed in is kept for the user's data, not sent to the server under no account.
                Assert.Equal(LocationSettingOption.Allow, PDSSettingsUtils.GetLocation());
                Assert.DoesNotContain("[PersonalSavedDataHandler::SaveDataToServer] STRING_Web_Request_Error_Invalid_Request", app.Log);
            }
        }

        [Fact]
        public void SSOCheck_ClientOlderThanTheLatest_OpensTheVersionBoardAndGoesNoFurther()
        {
            using (var app = new AppRun(new string[0]))
            {
                app.SettleInSignIn();
                var checks = new List<NewLobbyVersionCheckEvent>();
                Callback<NewLobbyVersionCheckEvent> onCheck = e => checks.Add(e);
                EventBus.StartListeningEvent(onCheck);
                // Raises the server's latest version above this client's, so the check finds the
                // client too old.
                MeetingServices.Server.LatestClientVersion = "9.0.0";
                // Her machine's language is Simplified Chinese.
                SmartLocalization.LanguageManager.Instance.ChangeLanguage("zh-CN");
                try
                {
                    // Re-enters CheckSSOState so the version check runs again against the new
                    // latest version.
                    app.GoTo(VRMeetingStateEnum.CheckSSOState, VRMeetingStateEnum.CheckSSOState);
                    // The bulletin board and version requests answer in wall-clock time.
                    UnityHost.RealTime = true;
                    Assert.True(UnityHost.RunUntil(() => checks.Count > 0, 2000));
                    // Extra frames let the board build and show that the state does not move on.
                    UnityHost.Run(100);
                }
                finally
                {
                    // Restored in finally because the clock mode, the server version and the
                    // language are process-wide.
                    UnityHost.RealTime = false;
                    MeetingServices.Server.LatestClientVersion = "1.0.0";
                    EventBus.StopListeningEvent(onCheck);
                    SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");
                }

                Assert.Equal(VersionCheckOverlayDisplayType.ClientVersion, checks[0].overlayDisplayType);
                Assert.Equal(VersionCheckOverlayDisplayMethod.Open, checks[0].overlayDisplayMethod);
                Assert.Equal(VRMeetingStateEnum.CheckSSOState, app.State);
                NewLobby.NewLobbyVersionCheckDialogController board = UnityEngine.Object.FindObjectOfType<NewLobby.NewLobbyVersionCheckDialogController>();
                // Texts not translated yet are the English ones.
                Assert.Equal("Version error", board.transform.Find("titleTextElement/titleText").GetComponent<TMPro.TextMeshProUGUI>().text);
                Assert.Equal("Close", board.transform.Find("confirmButtonTextElement/confirmButtonText").GetComponent<TMPro.TextMeshProUGUI>().text);
            }
        }
    }
}
