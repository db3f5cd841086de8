/*
 * Drives the settings menu that Ann, signed in and in a meeting room, opens from the sync menu,
 * and checks its General and Help pages. The pages cover a toggle saved to the server and read
 * back by a second saved-data handler, the reset and the restart question asked on closing, the
 * legal web pages and their backdrop, the log upload menu, and the General page's scroll bar under
 * the right controller's pointer. xUnit builds a new instance for each test, so each test gets its
 * own LoginWorld, which Dispose tears down afterwards. Every test starts with
 * OpenSettingsInTheRoom, which waits for the boot before it sets up the room.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.SavedData;
using VRMeeting.SyncMenu.CentralFunction;
using VRMeeting.Tests.Login;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class GeneralSettingsTests : IDisposable
    {
        /// <summary>
        /// The world's App holds the open dialog that the reset and restart tests read.
        /// </summary>
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        // Ann in a meeting room (the sync menu device VRMeetingOnlineRoomState creates there) opens the settings from the sync menu.
        private static PDSGlobalSettingsMenuController OpenSettingsInTheRoom()
        {
            // The boot settles in the sign-in menu (its 2D menu switches the PC's input off) once its sign-in check is back,
            // at a wall-clock time: before Ann's pointer presses.
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<ViveportUserLoginMenuController>() != null, 2000), "boot stuck");
            // The language is process-wide: an earlier test may have left another one.
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");
            // Before the sync menu device is made, Ann is added as the current user and the
            // meeting room and its file room data are set, so the device starts as it would inside
            // a room.
            VRMeetingDataManager data = VRMeetingDataManager.instance;
            data.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
            data.UsersData.Me.Profile.ViveportId = "ann-id";
            data.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            data.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
            // One frame lets the new device start before the open event reaches it.
            UnityHost.Run(1);
            // The sync menu opens on the right hand, and 30 frames let it settle before its
            // settings function is pressed.
            EventBus.TriggerEvent(new Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
            UnityHost.Run(30);
            // Pressing the settings function's collider opens the global settings menu, which is
            // looked up once 30 more frames have run.
            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSSettingsFunction>(), "collider");
            UnityHost.Run(30);
            return UnityEngine.Object.FindObjectOfType<PDSGlobalSettingsMenuController>();
        }

        [Fact]
        public void AGeneralSettingsToggleFromTheSyncMenuIsSavedWithTheUsersDataOnTheServer()
        {
            // She presses the settings menu's General tab.
            OpenSettingsInTheRoom().transform.Find("generalSettingsButton").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            PDSGeneralSettingsMenuController general = UnityEngine.Object.FindObjectOfType<PDSGeneralSettingsMenuController>();
            Assert.True(general.gameObject.activeInHierarchy);

            // The current value is read rather than assumed, so the test toggles correctly
            // whichever way the setting starts.
            bool asked = PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting();
            // She presses the 'always ask when leaving' toggle, shown on (pressed) or off.
            general.transform.Find(asked ? "alwaysAskWhenLeaveMeetingButtonPressed" : "alwaysAskWhenLeaveMeetingButton").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            Assert.Equal(!asked, PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting());

            // Another device of Ann's loads the setting from the server.
            var otherDevice = new GameObject("Other").AddComponent<PersonalSavedDataHandler>();
            bool? loaded = null;
            otherDevice.LoadDataCallback = ok => loaded = ok;
            otherDevice.LoadDataFromServer();
            // When no result is in, the check keeps waiting. A failed load, or one that still has
            // the old value, is dropped and asked for again, because the upload may land after an
            // earlier load. All of this has 1800 frames.
            Assert.True(UnityHost.RunUntil(() =>
            {
                if (loaded == null) { return false; }
                if (loaded.Value && otherDevice.CurrentData.setting.alwaysAskWhenLeaveMeeting == !asked) { return true; }
                loaded = null;
                otherDevice.LoadDataFromServer();
                return false;
            }, 1800));
        }

        [Fact]
        public void ResetOnTheHelpPagePutsTheSettingsBackAndClosingTheSettingsAsksToRestart()
        {
            PDSGlobalSettingsMenuController settings = OpenSettingsInTheRoom();
            Login.SignInTests.Press(settings, "generalSettingsButton");
            // The toggle is flipped here so that the reset has a changed setting to put back.
            bool byDefault = PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting();
            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSGeneralSettingsMenuController>(), byDefault ? "alwaysAskWhenLeaveMeetingButtonPressed" : "alwaysAskWhenLeaveMeetingButton");
            // Ann calibrated her height earlier.
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight = 1.7f;

            Login.SignInTests.Press(settings, "helpSettingsButton");
            // The help page's guided tutorial toggle, shown on (pressed) or off, switches with a press.
            Transform help = UnityEngine.Object.FindObjectOfType<PDSHelpSettingsMenuController>().transform;
            // The pressed variant's active state is the toggle's state: active means on.
            bool tutorialOn = help.Find("guidedTutorialButtonPressed").gameObject.activeSelf;
            help.Find(tutorialOn ? "guidedTutorialButtonPressed" : "guidedTutorialButton").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            Assert.Equal(!tutorialOn, help.Find("guidedTutorialButtonPressed").gameObject.activeSelf);
            // Its first-time tutorial cards button shows the cards again.
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone = true;
            Login.SignInTests.Press(help, "enableFirstTimeTutorialCardButton");
            Assert.False(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone);
            Login.SignInTests.Press(help, "resetButton");
            Assert.Equal(byDefault, PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting());
            // The environment sound goes back to full volume, which the mixer keeps (in the player prefs) in percent as the audio page's slider gives it.
            Assert.Contains("\"EnvironmentSoundVolume\":\"f:100\"", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
            // Only the settings go back: her height stays.
            Assert.Equal(1.7f, VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight);
            // Resetting asks nothing by itself; the restart question comes only when the settings
            // are closed.
            Assert.Null(world.App.OpenDialog);

            Login.SignInTests.Press(settings, "closeButton");
            // The question may take up to 300 frames to appear after closing.
            Assert.True(UnityHost.RunUntil(() => world.App.OpenDialog != null, 300));
            Assert.Equal("Apply settings", world.App.OpenDialog.transform.Find("titleText").GetComponent<TMPro.TextMeshProUGUI>().text);
            Login.SignInTests.Press(world.App.OpenDialog, "confirmButton");
            // Confirming the question ends in a quit request to the host, which is the restart.
            Assert.True(UnityHost.QuitRequested);
        }

        [Fact]
        public void LaterOnTheRestartQuestionKeepsTheAppRunningAndSaysTheSettingsApplyNextTime()
        {
            PDSGlobalSettingsMenuController settings = OpenSettingsInTheRoom();
            Login.SignInTests.Press(settings, "helpSettingsButton");
            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSHelpSettingsMenuController>(), "resetButton");
            Login.SignInTests.Press(settings, "closeButton");
            Assert.True(UnityHost.RunUntil(() => world.App.OpenDialog != null, 300));

            // Cancelling the restart question leads to a second dialog titled "Settings saved";
            // once that is confirmed and 30 frames have run, no quit has been requested.
            Login.SignInTests.Press(world.App.OpenDialog, "cancelButton");
            Assert.True(UnityHost.RunUntil(() => world.App.OpenDialog != null
                && world.App.OpenDialog.transform.Find("titleText").GetComponent<TMPro.TextMeshProUGUI>().text == "Settings saved", 300));
            Login.SignInTests.Press(world.App.OpenDialog, "confirmButton");
            UnityHost.Run(30);
            Assert.False(UnityHost.QuitRequested);
        }

        [Fact]
        public void TheHelpPagesPrivacyPolicyAndEulaOpenTheirPagesAndClosingThePolicyTakesItsBackdropAway()
        {
            Login.SignInTests.Press(OpenSettingsInTheRoom(), "helpSettingsButton");
            PDSHelpSettingsMenuController help = UnityEngine.Object.FindObjectOfType<PDSHelpSettingsMenuController>();

            Login.SignInTests.Press(help, "privacyPolicyButton");
            SelteRen.WebView page = UnityEngine.Object.FindObjectOfType<SelteRen.WebView>();
            // The English policy address is expected because OpenSettingsInTheRoom set the
            // language to en-US.
            Assert.True(UnityHost.RunUntil(() => page.CurrentSetUrl == UrlUtils.PrivacyEN, 100));
            Assert.True(BackdropUiManager.instance.transform.Find("Backdrop").gameObject.activeSelf);
            WebpageLegalInfoMenuController legal = UnityEngine.Object.FindObjectOfType<WebpageLegalInfoMenuController>();
            Login.SignInTests.Press(legal, "closeButton");
            // Closing hides the legal menu within 100 frames, and the backdrop goes with it.
            Assert.True(UnityHost.RunUntil(() => !legal.gameObject.activeSelf, 100));
            Assert.False(BackdropUiManager.instance.transform.Find("Backdrop").gameObject.activeSelf);

            Login.SignInTests.Press(help, "eulaButton");
            // The EULA opens in the same web view and legal menu as the policy, and the menu's
            // heading changes to the underlined EULA text.
            Assert.True(UnityHost.RunUntil(() => page.CurrentSetUrl.Contains("EULA"), 100));
            Assert.Equal("<u>EULA</u>", legal.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
        }

        [Fact]
        public void SendLogOnTheHelpPageOpensTheUploadLogMenuBeforeTheUserAndClosesTheSettings()
        {
            PDSGlobalSettingsMenuController settings = OpenSettingsInTheRoom();
            Login.SignInTests.Press(settings, "helpSettingsButton");

            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSHelpSettingsMenuController>(), "sendLogButton");
            UnityHost.Run(2);

            UploadLogMenuController upload = UnityEngine.Object.FindObjectOfType<UploadLogMenuController>();
            // The upload menu opens at 0.55 scale, 0.9 from the headset camera.
            Assert.Equal(new Vector3(0.55f, 0.55f, 0.55f), upload.transform.localScale);
            Vector3 head = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            Assert.Equal(0.9f, Vector3.Distance(head, upload.transform.position), 1);
            // The settings menu closes and no dialog is left open.
            Assert.False(settings.gameObject.activeInHierarchy);
            Assert.Null(world.App.OpenDialog);
        }

        [Fact]
        public void TheGeneralPagesScrollBarJumpsWhereThePointerPressesItAndItsHandleFollowsTheDraggingPointer()
        {
            Login.SignInTests.Press(OpenSettingsInTheRoom(), "generalSettingsButton");
            UnityHost.Run(2);
            PDSGeneralSettingsMenuController general = UnityEngine.Object.FindObjectOfType<PDSGeneralSettingsMenuController>();
            UnityEngine.UI.Scrollbar bar = general.GetComponentInChildren<UnityEngine.UI.Scrollbar>();
            RectTransform content = general.GetComponentInChildren<UnityEngine.UI.ScrollRect>().content;

            // The right pointer presses the bar three quarters down: the page scrolls there (and the name card list she
            // opened closes).
            SignInTests.Press(general.nameCardDropDown, "Button");
            Assert.True(general.nameCardDropDown.IsExpanded());
            PressWithTheRightPointer(bar, -450f);
            // With the bar's value at 0.25, the content sits at y 1050, which is 0.75 of a 1400
            // scroll range.
            Assert.Equal(0.25f, bar.value, 3);
            Assert.Equal(1050f, content.anchoredPosition.y, 1);
            Assert.False(general.nameCardDropDown.IsExpanded());

            // The right pointer presses the handle (at the bar's top), moves a tenth of the bar up while holding the
            // trigger and lets go: the page scrolls that much up.
            AimTheRightPointer(bar, -80f);
            UnityHost.Run(2);
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            AimTheRightPointer(bar, -20f);
            UnityHost.Run(2);
            Input.SetMouseButton(0, false);
            UnityHost.Run(2);
            // The value rises by the tenth, from 0.25 to 0.35, and the content follows to 0.65 ·
            // 1400 = 910.
            Assert.Equal(0.35f, bar.value, 3);
            Assert.Equal(910f, content.anchoredPosition.y, 1);
        }

        // The right controller's pointer aimed at the bar the given distance below its top, its trigger (the left mouse
        // button on the PC) pressed and let go.
        private static void PressWithTheRightPointer(Component bar, float y)
        {
            // Each step gets two frames so the pointer's hover, press and release land in separate
            // updates.
            AimTheRightPointer(bar, y);
            UnityHost.Run(2);
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            Input.SetMouseButton(0, false);
            UnityHost.Run(2);
        }

        // The right controller's pointer aimed at the bar the given distance below its top.
        private static void AimTheRightPointer(Component bar, float y)
        {
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            // The hand is turned to face the way the bar faces, so its laser runs straight into
            // the bar.
            hand.rotation = Quaternion.LookRotation(bar.transform.forward);
            // The hand moves by the gap between its laser pointer's current position and a point 5
            // units in front of the target spot on the bar. That gap is added to the hand's
            // position because the pointer is a child of the hand and need not sit at the hand's
            // origin.
            hand.position += bar.transform.TransformPoint(new Vector3(0f, y, 0f)) - bar.transform.forward * 5f - hand.GetComponentInChildren<ILaserPointer>().transform.position;
            // Input is switched back on because the sign-in menu's 2D menu switched the PC's input
            // off during the boot.
            IInputManager.DisableInput(false);
        }
    }
}
