/*
 * Drives the app in viewer mode and checks its 2D-menu flows: picking non-VR mode without a
 * headset, showing and confirming the release note, showing resource-download progress and errors,
 * and the version-check prompt and notice. Each test starts an AppRun with "--ViewerMode" and
 * advances the host with UnityHost.Run or RunUntil. It then pushes states or UI events through
 * EventBus and asserts on components it finds, the app's log and its recorded state changes.
 * Server versions and UnityHost.RealTime are static and shared, so a test that changes them puts
 * them back in a finally block, even when a wait fails.
 */
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;
using VRMeeting.Events.ViewerMode;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Start;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class ViewerFlowTests
    {
        /// <summary>Job 1: in the viewer on a PC without a headset, the 2D menu shows the mode canvas when the mode state
        /// is entered; with no VR device the state takes the non-VR mode and the flow goes on to the avatar setup.</summary>
        [Fact]
        public void ModeStateShowsTheModeCanvasAndWithoutHeadsetGoesOnInNonVRMode()
        {
            // Disposing the AppRun at the end of the using block tears the app down, so each test
            // starts from a fresh boot.
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                // The state is only pushed once the menu manager exists; otherwise nothing would
                // load the canvas and the log assertion below would fail.
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting2DMenuManager>() != null, 600));
                EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.SelectVRNonVRModeState));

                // StateChanges holds transitions as "From -> To", so reaching the avatar setup
                // shows the state chose a mode with no user input.
                Assert.True(UnityHost.RunUntil(() => app.StateChanges.Contains("SelectVRNonVRModeState -> SelectAvatarSetupWayState"), 2000));
                Assert.Contains("[VRMeeting2DMenuManager][LoadCanvasByStatus] nowState: SelectVRNonVRModeState", app.Log);
                // These are the side effects of the non-VR choice: non-VR mode, the laser pointer
                // in viewer mode, and the "Sound2D-2" volume reading 0.
                Assert.True(VRSystem.instance.IsNonVRMode);
                Assert.True(VRMeetingControllerLaserPointerManager.instance.IsViewerMode);
                Assert.Equal(0f, VRMeetingAudioMixerManager.instance.GetVolume("Sound2D-2"));
            }
        }

        /// <summary>Job 1: in the release-note state the 2D menu shows the release note of the app; displaying the canvas
        /// opens this version's notes page, and closing the page confirms the release note.</summary>
        [Fact]
        public void ReleaseNoteStateShowsTheNoteAndClosingThePageConfirmsIt()
        {
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                // The boot waits for the sign-in (the SSO check's answers would move on from the release note state).
                app.SettleInSignIn();
                // The note file is written under streaming assets before the state is entered, so
                // the state finds it. The en-US file name matches the locale checked below.
                string noteFolder = System.IO.Path.Combine(Application.streamingAssetsPath, "ReleaseNote");
                System.IO.Directory.CreateDirectory(noteFolder);
                System.IO.File.WriteAllText(System.IO.Path.Combine(noteFolder, "ReleaseNote_en-US.txt"), "New: viewer mode");
                EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.ReleaseNoteState));
                // Two host steps let the canvas load and fill in the note.
                UnityHost.Run(2);

                ReleaseNoteStateCanvasController canvas = Object.FindObjectOfType<ReleaseNoteStateCanvasController>();
                // Inactive children are searched too (true), and only the first text starting with
                // "New" is taken, so other labels on the view don't match.
                Assert.Equal("New: viewer mode", canvas.GetComponentInChildren<ReleaseNoteStateCanvasView>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(true)
                    .Select(t => t.text).First(t => t.StartsWith("New")));
                // Both listeners are registered before the display event, because the asserts
                // right after TriggerEvent run with no host step between them.
                ViewerModeCommonWebActiveEvent web = null;
                bool confirmed = false;
                EventBus.StartListeningEvent<ViewerModeCommonWebActiveEvent>(e => web = e);
                EventBus.StartListeningEvent<OnReleaseNoteConfirmedButtonClickedEvent>(e => confirmed = true);
                // The display event is addressed by the canvas's own uiId; another id would not
                // open the page.
                EventBus.TriggerEvent(new ViewerModeCanvasDisplayEvent(canvas.uiId));
                Assert.True(web.isActive);
                Assert.StartsWith("https://releasenotes.example/release-notes/app-", web.url);
                // Calling the close callback that came with the web event acts as closing the
                // page, which must raise the confirm event.
                web.closeCallback();
                Assert.True(confirmed);
            }
        }

        /// <summary>Job 1: the viewer's 2D menu shows the common resources' download progress and, on a failed download,
        /// the error menu with the localized message.</summary>
        [Fact]
        public void TwoDMenuShowsTheResourceDownloadAndItsError()
        {
            using (new AppRun(new[] { "--ViewerMode" }))
            {
                // The view is created during boot, so the test waits for it before reading its
                // panels.
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ViewerResourceDownloadView>() != null, 600));
                ViewerResourceDownloadView view = Object.FindObjectOfType<ViewerResourceDownloadView>();
                // nothing downloading yet: neither the panel nor the error menu shows
                Assert.False(view.transform.Find("resourceDownloadPanel").gameObject.activeSelf);
                Assert.False(view.transform.Find("errorMenu").gameObject.activeSelf);
                // A progress of 0.42 should read "42%" among the view's texts.
                EventBus.TriggerEvent(new AssetBundleResDownloadProgressEvent(0.42f));
                // true shows the error menu, and the key is shown in its localized form ("Download
                // assets failed").
                EventBus.TriggerEvent(new AssetBundleShowDownloadErrorEvent(true, "STRING_DownloadAssets_Failed"));
                Assert.True(view.transform.Find("errorMenu").gameObject.activeSelf);

                // Inactive texts are included so that labels in hidden parts are checked as well.
                string[] texts = view.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text).ToArray();
                Assert.Contains("42%", texts);
                Assert.Contains("Download assets failed", texts);
                Assert.Contains("Download assets retry", texts);
                // Its retry button downloads again and takes the error menu away.
                view.transform.Find("errorMenu/errorConfirmBtn").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                // The menu is gone right after the click, with no host step between them.
                Assert.False(view.transform.Find("errorMenu").gameObject.activeSelf);
            }
        }

        /// <summary>Job 2: the viewer's update prompt opens when the SSO check finds the client older than the latest (not when the 2D menu opens).</summary>
        [Fact]
        public void OlderClientOpensTheUpdatePromptOfTheViewer()
        {
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                app.SettleInSignIn();
                VersionCheckCavnasController prompt = Object.FindObjectOfType<VersionCheckCavnasController>();
                // The controller's object stays active; showing and hiding the prompt is read from
                // its UIRoot child.
                GameObject uiRoot = prompt.transform.Find("UIRoot").gameObject;
                // The 2D menu opening for the sign-in leaves the prompt closed while the client is up to date.
                Assert.True(UnityHost.RunUntil(() => app.Log.Contains("[VRMeeting2DMenuManager:Open2DMenu] Open 2D Menu"), 600));
                Assert.False(uiRoot.activeSelf);
                // Raising the latest version above the client's makes the next check find the
                // client older. The finally block puts back "1.0.0" for the tests that follow.
                MeetingServices.Server.LatestClientVersion = "9.0.0";
                // The check runs with the host in real time; finally turns this off again.
                UnityHost.RealTime = true;
                try
                {
                    // Entering the SSO check again makes it read the raised version.
                    app.GoTo(VRMeetingStateEnum.CheckSSOState, VRMeetingStateEnum.CheckSSOState);
                    // Waits for the controller's log line for a ClientVersion check result, within
                    // the given budget of 2000.
                    Assert.True(UnityHost.RunUntil(() => app.Log.Any(l => l.StartsWith("[VersionCheckCavnasController::OnNewLobbyVersionCheckEvent] type:ClientVersion")), 2000));
                }
                finally
                {
                    UnityHost.RealTime = false;
                    MeetingServices.Server.LatestClientVersion = "1.0.0";
                }
                // The prompt stays open after the version is restored; only the check's result
                // opened it.
                Assert.True(uiRoot.activeSelf);
            }
        }

        /// <summary>Job 2: with the service newer than the app, the viewer signing in gets the update notice on the 2D
        /// menu; its link opens the download page, its OK (with "don't show again" ticked) closes it, saving not to ask again,
        /// and the sign-in goes on to the legal terms.</summary>
        [Fact]
        public void NewerServiceNoticeOfTheViewerClosesOnItsOKAndTheSignInGoesOn()
        {
            // The server version is set before the app starts so the boot already sees "1.1.0",
            // newer than the app. The finally block restores "1.0.0".
            MeetingWebService.MeetingWebServer.ServerVersion = "1.1.0";
            // The "N" format gives 32 hex digits with no hyphens, so each run signs in with an id
            // unlike any left from earlier runs.
            string vera = "vera-" + System.Guid.NewGuid().ToString("N");
            ViveMagnetHelper.AddSignedInUser(new AccountProfile { Mail = vera + "@example.com", PublicName = "Vera", PublicId = vera });
            UnityHost.RealTime = true;
            try
            {
                using (var app = new AppRun(new[] { "--ViewerMode" }))
                {
                    // Clicking the account button on the account-selection canvas starts the
                    // sign-in with the added user.
                    SelectAccountTests.TheCanvas(app).transform.Find("UIRoot/AccountRoot/viveportAccountButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    GameObject notice = Object.FindObjectOfType<VersionCheckCavnasController>().transform.Find("UIRoot").gameObject;
                    // The failure message carries the current state, so a stalled flow shows where
                    // it stopped.
                    Assert.True(UnityHost.RunUntil(() => notice.activeSelf, 1200), "no update notice in " + app.State);
                    notice.transform.Find("linkButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    // Application.OpenedURLs records the links the app opened, so the link's
                    // target can be checked without a browser.
                    Assert.Contains(UrlUtils.VersionCheckDownloadGeneralLink, Application.OpenedURLs);
                    // Ticked "don't show again": its OK saves not to ask about the version again.
                    notice.transform.Find("dontShowAgainToggle").GetComponent<UnityEngine.UI.Toggle>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    notice.transform.Find("confirmButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    Assert.False(notice.activeSelf);
                    // After a ticked OK, the setting to always ask about the version reads false.
                    Assert.False(PDSSettingsUtils.GetAlwaysAskVersionCheck());
                    // The ?. makes a missing controller count as "not shown" instead of throwing
                    // while the wait polls.
                    Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<LoadPersonalResourceStateCanvasController>()?.transform.Find("UIRoot").gameObject.activeSelf == true, 1200), "no legal terms in " + app.State);
                    // Signing out before the app is disposed leaves no session behind. The added
                    // user is cleared in finally.
                    SocialManager.instance.AccountSignOut();
                }
            }
            finally
            {
                UnityHost.RealTime = false;
                ViveMagnetHelper.ClearSignedInUsers();
                MeetingWebService.MeetingWebServer.ServerVersion = "1.0.0";
            }
        }
    }
}
