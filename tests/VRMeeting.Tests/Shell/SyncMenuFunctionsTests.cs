/*
 * Tests the sync menu's clock, settings button and room information button inside a meeting room.
 * OpenSyncMenuInTheRoom builds that room by hand in a fixed order: English, the local user,
 * meeting room data, the sync menu device, one run so the device sets itself up, then the open
 * event and 30 runs for the menu to appear. Each test calls it first inside its own AppRun. Text
 * reads any TMP_Text label by child name, so texts are compared in English and again after a
 * language change.
 */
using System;
using System.Globalization;
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.SyncMenu;
using VRMeeting.SyncMenu.CentralFunction;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class SyncMenuFunctionsTests
    {
        // Ann in a meeting room with the sync menu device VRMeetingOnlineRoomState creates there, its menu opened.
        private static void OpenSyncMenuInTheRoom()
        {
            LanguageManager.Instance.ChangeLanguage("en-US");
            VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
            // One run lets the new device start before the open event reaches it.
            UnityHost.Run(1);
            EventBus.TriggerEvent(new Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
            // 30 runs give the menu time to open before the callers look up its controllers.
            UnityHost.Run(30);
        }

        private static string Text(Component holder, string name)
        {
            // TMP_Text is the base of both TextMeshPro label kinds, so world-space and UI labels
            // are read alike.
            return holder.transform.Find(name).GetComponent<TMP_Text>().text;
        }

        [Fact]
        public void TheSyncMenuClockShowsTheTimeAndTheDateAndItsSettingsButtonOpensTheSettingsWhereAnotherLanguageRetitlesThem()
        {
            using (new AppRun(new string[0]))
            {
                OpenSyncMenuInTheRoom();
                PDSTimeMenuController clock = UnityEngine.Object.FindObjectOfType<PDSTimeMenuController>();
                // Only the time's two-digit hh:mm shape is checked; the date is compared with
                // today's long date pattern in the en-US culture.
                Assert.Matches(@"^\d\d:\d\d$", Text(clock, "timeTextField"));
                Assert.Equal(DateTime.Now.ToString("D", new CultureInfo("en-US")), Text(clock, "dateTextField"));

                PDSSettingsFunction settingsButton = UnityEngine.Object.FindObjectOfType<PDSSettingsFunction>();
                Assert.Equal("Settings", Text(settingsButton, "hintText"));
                Login.SignInTests.Press(settingsButton, "collider");
                UnityHost.Run(30);
                PDSGlobalSettingsMenuController settings = UnityEngine.Object.FindObjectOfType<PDSGlobalSettingsMenuController>();
                Assert.True(settings.gameObject.activeInHierarchy);
                Assert.Equal("Settings", Text(settings, "titleGlobalSettingsText"));
                // Opening the settings hides the sync menu, so its settings button is no longer
                // active in the hierarchy.
                Assert.False(settingsButton.gameObject.activeInHierarchy);
                Login.SignInTests.Press(settings, "languageSettingsButton");
                var languages = UnityEngine.Object.FindObjectOfType<PDSLanguageSettingsMenuController>().languageDropDown.dropDown;
                languages.value = languages.options.FindIndex(o => o.text == "繁體中文");
                Assert.Equal("設定", Text(settings, "titleGlobalSettingsText"));
                // The hidden button's hint is also retranslated.
                Assert.Equal("設定", Text(settingsButton, "hintText"));
                // Reopening the menu redraws the clock's date in the new language's culture, zh-TW
                // for 繁體中文.
                EventBus.TriggerEvent(new Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
                UnityHost.Run(30);
                Assert.Equal(DateTime.Now.ToString("D", new CultureInfo("zh-TW")), Text(clock, "dateTextField"));
            }
        }

        [Fact]
        public void RoomInfoShowsTheHostTheGuestCodeAndOnRequestTheHostCode()
        {
            using (AppRun app = new AppRun(new string[0]))
            {
                OpenSyncMenuInTheRoom();
                // Three distinct codes, so each can be found or ruled out in the message: room id,
                // guest code and password.
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { roomId = "777001", guestCode = "123456", password = "999999" });
                // Only a host is given the host code on request.
                VRMeetingDataManager.instance.UsersData.Me.IsHost = true;
                PDSSyncMenuController menu = UnityEngine.Object.FindObjectOfType<PDSSyncMenuController>();
                Assert.Equal("Room information", Text(UnityEngine.Object.FindObjectOfType<PDSRoomInfoFunction>(), "hintText"));

                // Pressed on its collider directly; the 60 runs let the menu close and the dialog
                // open.
                UnityEngine.Object.FindObjectOfType<PDSRoomInfoFunction>().transform.Find("collider").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                UnityHost.Run(60);
                Assert.False(menu.gameObject.activeSelf);
                string shown = Text(app.OpenDialog, "messageText");
                Assert.Contains("777001", shown);
                Assert.Contains("123456", shown);
                Assert.DoesNotContain("999999", shown);

                // In this dialog the cancel button asks for the host code; the dialog open after
                // it shows the room id with the password.
                Login.SignInTests.Press(app.OpenDialog, "cancelButton");
                UnityHost.Run(10);
                shown = Text(app.OpenDialog, "messageText");
                Assert.Contains("777001", shown);
                Assert.Contains("999999", shown);
            }
        }
    }
}
