using CommonComponent;
using VRMeeting.Multiplayer;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SyncMenu.CentralFunction;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class SettingsMenuTests
    {
        private static string Text(Component holder, string name)
        {
            return holder.transform.Find(name).GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void TheSyncMenuSettingsButtonOpensTheSettingsWhereAnotherLanguageRetitlesTheMenus()
        {
            using (new AppRun(new string[0]))
            {
                LanguageManager.Instance.ChangeLanguage("en-US");
                VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                // Created as VRMeetingOnlineRoomState creates it in the room.
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
                UnityHost.Run(1);
                EventBus.TriggerEvent(new Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
                UnityHost.Run(30);
                PDSSettingsFunction settingsButton = Object.FindObjectOfType<PDSSettingsFunction>();
                Assert.Equal("Settings", Text(settingsButton, "hintText"));

                settingsButton.CreateSettingsMenu();
                UnityHost.Run(30);
                PDSGlobalSettingsMenuController settings = Object.FindObjectOfType<PDSGlobalSettingsMenuController>();
                Assert.True(settings.gameObject.activeInHierarchy);
                Assert.Equal("Settings", Text(settings, "titleGlobalSettingsText"));
                Assert.False(settingsButton.gameObject.activeInHierarchy);

                settings.OnLanguageSettingPressed();
                Object.FindObjectOfType<PDSLanguageSettingsMenuController>().OnZhTwSelected();

                Assert.Equal("設定", Text(settings, "titleGlobalSettingsText"));
                Assert.Equal("設定", Text(settingsButton, "hintText"));
            }
        }
    }
}
